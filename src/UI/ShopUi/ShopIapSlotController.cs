/*
 * Fills one in-app-purchase shop slot from a money item model. It shows the icon, name and amount,
 * a regular amount when it differs, a bonus percent rounded up to a multiple of 5, and an optional
 * tag. The price comes from the store when one is present, otherwise from a default USD price.
 * Pressing buy starts a consumable purchase under the item's inner name.
 */
using UnityEngine;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.ShopModels;
using Assets.Scripts.Controllers.MainManagers.InApps;
using Assets.Scripts.UI.UiHelpScripts;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine.Purchasing;


namespace Assets.Scripts.UI.ShopUi
{
	public class ShopIapSlotController : MonoBehaviour
	{
		public UISprite Icon;
		public UILabel NameLabel;
		public UILabel AmountLabel;
		public UILabel PlusPercentLabel;
		public GameObject RegularAmountObject;
		public UILabel RegularAmountLabel;
		public GameObject TagObject;
		public UILabel TagLabel;
		public ButtonController BuyButton;
		
		
		private GameManager			_gameManager;
		private ShopItemMoneyModel	_itemModel;

		public void Init(GameManager gameManager, ShopItemMoneyModel shopItem)
		{
			_gameManager	= gameManager;
			_itemModel		= shopItem;
			
			Icon.spriteName = _itemModel.Icon;
			Icon.MakePixelPerfect();
			NameLabel.text = Localization.Get(_itemModel.LocalizedName);
			AmountLabel.text = _itemModel.Amount.ToString();
			
			InitializeProfitFields();
			SetPrice();

			// Uses +=, so every call to Init adds another BuyClicked handler to the button.
			UIEventListener.Get(BuyButton.gameObject).onClick += BuyClicked;
		}

		private void InitializeProfitFields()
		{
			// regular amount
			if (_itemModel.Amount != _itemModel.RegularAmount)
			{
				RegularAmountLabel.text = _itemModel.RegularAmount.ToString();
				RegularAmountLabel.enabled = true;
				RegularAmountObject.SetActive(true);
			}
			else
			{
				RegularAmountObject.SetActive(false);
				RegularAmountLabel.enabled = false;
			}
			
			// plus Percent
			if (_itemModel.PlusPercent > 0)
			{
				int rem = _itemModel.PlusPercent;
				// Rounds up to the next multiple of 5. 12 shows "+15%", and 10 stays "+10%".
				int percent = rem + (5 - rem%5) % 5;
				
				PlusPercentLabel.text = "+" + percent + "%";
			}
			else
				PlusPercentLabel.enabled = false;
			
			
			// tag
			if (!string.IsNullOrEmpty(_itemModel.Tag))
			{
				TagObject.SetActive(true);
				TagLabel.text = Localization.Get(_itemModel.Tag);
			}
			else
				TagObject.SetActive(false);
		}

		private void SetPrice()
		{
			// Without a store controller the slot falls back to the model's default price tag with
			// " USD" appended.
			if (OihInAppController.m_StoreController != null)
			{
				// The item's InnerName is used as the store product ID for the price lookup and
				// for the purchase.
				Product product = OihInAppController.m_StoreController.products.WithID(_itemModel.InnerName);
				BuyButton.Label.text = product.metadata.localizedPriceString + " " + product.metadata.isoCurrencyCode;
			}
			else
				BuyButton.Label.text = _itemModel.DefaultPriceTag + " USD";
		}
		
		public void BuyClicked(GameObject go)
		{
			_gameManager.ShopManager.InAppController.BuyConsumable(_itemModel.InnerName);
		}
	}
}
