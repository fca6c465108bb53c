/*
 * Crafting HUD: initializes its craft progress widget with the shared GameManager and starts with
 * the workbench marker hidden.
 */
using Assets.Scripts.UI.GameUi.Craft;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiCraftViewHud : UiBaseWidget
    {
        public GameObject WorkbenchMarker;
        public CraftProgressWidget CraftProgressWidget;

        protected override void OnInitialize()
        {
            CraftProgressWidget.Initialize(GameManager);
            WorkbenchMarker.SetActive(false);
        }
    }
}
