/*
 * Labeled scroll-bar widget that shows its value as a whole number out of MaxLevel and reports
 * each change through OnSliderValueChange.
 */
using UnityEngine;
using System;


namespace Assets.Scripts.UI.MainMenuUi.MainMenuOthers
{
	public class UiMenuSlider : MonoBehaviour {

		public UILabel Title;
		public UILabel LeftButtonTitle;
		public UILabel RightButtonTitle;
		public UIScrollBar ScrollBar;
		public UILabel AmountLabel;

		public Action<float> OnSliderValueChange;

		public int MaxLevel = 100;

		// Use this for initialization
		private void Start()
		{
			EventDelegate.Add(ScrollBar.onChange, OnSliderChange);
			// Truncates value times MaxLevel; 0.256 with MaxLevel 100 shows "25 / 100".
			AmountLabel.text = ((int)(ScrollBar.value * MaxLevel)).ToString() + " / " + MaxLevel.ToString();
		}

		private void OnSliderChange()
		{
			AmountLabel.text = ((int)(ScrollBar.value * MaxLevel)).ToString() + " / " + MaxLevel.ToString();
			if (OnSliderValueChange != null)
				OnSliderValueChange(ScrollBar.value);
		}

		private void	OnDestroy()
		{
			// Removes the handler registered in Start, so the scroll bar keeps no reference to a
			// destroyed slider.
			EventDelegate.Remove(ScrollBar.onChange, OnSliderChange);
		}
	}
}
