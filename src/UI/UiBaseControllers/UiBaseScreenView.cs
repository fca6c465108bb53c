/*
 * Screen-level view holding roots for panels and dialogs, a current and previous mode name, and a
 * LockMovement flag; at this level both mode setters do nothing, and nothing here assigns the mode
 * properties. OnUpdate drives the whole screen: itself first, then open dialogs in list order,
 * then every panel under PanelsRoot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.UiBaseControllers
{
    public class UiBaseScreenView : UiBaseViewHideable
    {
        public GameObject PanelsRoot;
        public GameObject DialogsRoot;
        public string ScreenMode { get; protected set; }
        public string PreviousScreenMode { get; protected set; }
        public bool LockMovement { get; protected set; }

        public List<UiBaseView> OpenedDialogViews = new List<UiBaseView>();

        public virtual void SetScreenMode(string screenModeName)
        {
        }

        public virtual void SetScreenModeIfItsNotEqualsCurrent(string screenModeName)
        {
        }


        public void SwitchToPreviousScreenMode() => SetScreenMode(PreviousScreenMode);

        public override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            // A dialog's OnUpdate must not add to or remove from OpenedDialogViews, since changing
            // a List during foreach throws InvalidOperationException.
            foreach (var dialogView in OpenedDialogViews)
                dialogView.OnUpdate(deltaTime);
            // Panels are ticked too, hidden ones included; each checks what it needs.
            foreach (var panelView in PanelsRoot.GetComponentsInChildren<UiBasePanelView>(true))
                panelView.OnUpdate(deltaTime);
        }
    }
}
