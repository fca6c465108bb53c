/*
 * Base for UI views. Init stores the game manager, the player, the show parameters and the current
 * screen, then calls the OnInitialize hook. Close runs its callbacks before destroying the object.
 * The hideable variant toggles Root around its OnShow and OnHide hooks.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.UI.UiBaseControllers
{
    public class UiBaseView : MonoBehaviour
    {
        public GameObject Root;
        public System.Action<UiBaseView> OnCloseAction; 
        protected GameManager GameManager;
        protected PlayerViewController Player;
        protected Dictionary<string, object> ShowParams;
        protected UiBaseScreenView CurrentScreen;
        protected bool Initialized;

        public void Init(GameManager gameManager, Dictionary<string, object> showParams = null)
        {
            GameManager = gameManager;
            Player = GameManager.LevelManager.Player;
            ShowParams = showParams;
            CurrentScreen = GameManager.DisplayManager.GetCurrentScreenView();
            // Runs after all shared fields are set, so overrides can use them, but Initialized is
            // still false inside the hook.
            OnInitialize();
            Initialized = true;
        }

        protected virtual void OnInitialize()
        {
            
        }

        public virtual void Close()
        {
            // The listener is told first, then the subclass hook runs, and the GameObject is
            // destroyed last, so both can still reach the view.
            if (OnCloseAction != null) OnCloseAction(this);
            OnClose();
            Destroy(gameObject);
        }

        public virtual void OnClose()
        {
        }

        public virtual void OnUpdate(float deltaTime)
        {
            
        }
    }

    public class UiBaseViewHideable : UiBaseView
    {
        public virtual void Show()
        {
            OnShow();
            Root.SetActive(true);
        }

        public virtual void Hide()
        {
            OnHide();
            Root.SetActive(false);
        }

        protected virtual void OnShow()
        {
            
        }

        protected virtual void OnHide()
        {
            
        }
    }
}
