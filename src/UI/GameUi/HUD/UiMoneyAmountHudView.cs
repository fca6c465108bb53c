/*
 * Shows the player's money, updated through the money change event, and opens the in-game shop
 * dialog when its button is clicked.
 */
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiMoneyAmountHudView : UiBaseWidget
    {
        public GameObject OpenShopButton;
        public UILabel MoneyAmountLabel;

        protected override void OnInitialize()
        {
            GameManager.GameMoney.OnMoneyChanged += OnMoneyChanged;
            // Shows the current amount at once, since the event only reports later changes.
            MoneyAmountLabel.text = GameManager.GameMoney.GetMoneyAmount().ToString();
            UIEventListener.Get(OpenShopButton).onClick += OnOpenShopClicked;
        }

        private void OnMoneyChanged(int newAmount)
        {
            MoneyAmountLabel.text = newAmount.ToString();
        }

        private void OnOpenShopClicked(GameObject go)
        {
            GameManager.DisplayManager.ShowDialogView("IngameShopDialogView", null);
        }

        private void OnDestroy()
        {
            // GameManager is null if Initialize never ran, and then there is nothing to
            // unsubscribe.
            if (GameManager != null)
                GameManager.GameMoney.OnMoneyChanged -= OnMoneyChanged;
        }
    }
}
