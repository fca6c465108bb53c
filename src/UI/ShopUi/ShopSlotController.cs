/*
 * Fills one regular shop slot from an item: icon, name, type and price. It hands buy and
 * buy-and-use clicks to whatever callbacks the owner sets, passing the slot itself so the owner
 * can read SlotItem.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.UiHelpScripts;
using System;
using UnityEngine;


namespace Assets.Scripts.UI.ShopUi
{
	public class ShopSlotController : MonoBehaviour
	{
		public UISprite IconSprite;
		public UILabel NameLabel;
		public UILabel DescriptionLabel;
		public UILabel PriceLabel;
		public GameObject BuyButton;
		public GameObject BuyAndUseButton;
				 
		public ItemBase SlotItem { get; protected set; }
		
		private GameManager _gameManager;

		/// <summary>
		/// Set by the owner; a click does nothing while the callback is null.
		/// </summary>
		public Action<ShopSlotController> OnSlotBuyClicked;
		public Action<ShopSlotController> OnSlotBuyAndUseClicked;

		public void Init(ItemBase item, GameManager gameManager)
		{
			_gameManager = gameManager;
			SlotItem = item;
			
			InitItemInfo();
			
			UIEventListener.Get(BuyButton).onClick += BuyClicked;
			UIEventListener.Get(BuyAndUseButton).onClick += BuyAndUseClicked;
		}

		private void InitItemInfo()
		{
			string story = string.Empty;
			// Only item packages add their description after the name, separated by a space.
			var itemShop = SlotItem as ItemShopPackageOfItems;
			if (itemShop != null)
				story = " " + itemShop.Description;
			
			IconSprite.spriteName = SlotItem.Icon;
			// Scales the icon by height to fit a 132 by 132 area.
			GameHelper.SetSpriteSizeByHeight(IconSprite, 132, 132);
			
			NameLabel.text = Localization.Get(SlotItem.LocalizedName) + story;
			// An empty type leaves the description label with its current text.
			if (!String.IsNullOrEmpty(SlotItem.LocalizedType))
				DescriptionLabel.text = Localization.Get(SlotItem.LocalizedType);
			PriceLabel.text = SlotItem.ShopPrice.Value.ToString();

            // Buy-and-use is offered only for consumable items.
            BuyAndUseButton.SetActive(SlotItem.IsConsumable);
		}

		public void BuyClicked(GameObject go)
		{
			if (OnSlotBuyClicked != null) 
				OnSlotBuyClicked(this);
		}

		public void BuyAndUseClicked(GameObject go)
		{
			if (OnSlotBuyAndUseClicked != null) 
				OnSlotBuyAndUseClicked(this);
		}
	}
}
