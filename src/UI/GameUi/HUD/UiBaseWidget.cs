/*
 * Base for HUD widgets: Initialize stores the GameManager and then runs the OnInitialize hook.
 * Enable and Disable toggle Root and run their hooks, and Update passes the frame time to
 * OnUpdate.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiBaseWidget : MonoBehaviour
    {
        public GameObject Root;

        protected GameManager GameManager;

        public void Initialize(GameManager gameManager)
        {
            GameManager = gameManager;
            // GameManager is set before the hook runs, so overrides may use it.
            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
            
        }

        public void Enable()
        {
            Root.SetActive(true);
            OnWidgetEnable();
        }

        protected virtual void OnWidgetEnable()
        {
            
        }

        public void Disable()
        {
            // Only Root is deactivated; this component still receives Update unless Root is its
            // own GameObject or one of its parents.
            Root.SetActive(false);
            OnWidgetDisable();
        }

        protected virtual void OnWidgetDisable()
        {
            
        }

        public bool IsEnabled()
        {
            return Root.activeSelf;
        }

        private void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        protected virtual void OnUpdate(float timeDelta)
        {

        }
    }
}
