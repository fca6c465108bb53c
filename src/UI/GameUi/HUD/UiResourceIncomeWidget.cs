/*
 * Pops up the icon, localized name and gained amount of a picked-up item, such as "+5" for an
 * amount of 5, and hides it two seconds after the latest call.
 */
using System.Collections;
using Assets.Scripts.Controllers.World.Base;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
	public class UiResourceIncomeWidget : UiBaseWidget
	{
		public UISprite ResourceIcon;
		public UILabel ResourceNameLabel;
		public UILabel ResChangedAmount;

		private Coroutine _fadeCoroutine;

		//==============================================================================

		public void SetItem(ItemHolder addedItem)
		{
			// A pending hide is cancelled so that each new pickup gets its full two seconds.
			if (_fadeCoroutine != null) StopCoroutine(_fadeCoroutine);

			// addedItem and its Item must be non-null.
			ResourceIcon.spriteName = addedItem.Item.Icon;
			ResourceNameLabel.text = Localization.Get(addedItem.Item.LocalizedName);
			ResChangedAmount.text = "+" + addedItem.Amount;
			Enable();

			_fadeCoroutine = StartCoroutine(FadeCoroutine());
		}

		private IEnumerator FadeCoroutine()
		{
			yield return new WaitForSeconds(2f);
			Disable();
		}

		//==================================================================================

		private void OnDestroy()
		{
			if (_fadeCoroutine != null) StopCoroutine(_fadeCoroutine);
		}
	}
}
