/*
 * Shrinks a button while it is pressed, optionally plays a click sound, and restores unit scale on
 * release.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
	public class ButtonController : MonoBehaviour
	{
		public UISprite IconSprite;
		public UISprite BackgroundSprite;
		public UISprite FillSprite;
		public UILabel Label;
		public string ButtonMessage { get; set; }

		public bool PlaySound;

		public float ScaleSize = -0.2f;
		
		private void Start() {
			UIEventListener.Get(gameObject).onPress += OnButtonPress;
		}

		void OnButtonPress(GameObject go, bool state)
		{
			if (state)
			{
				// With the default -0.2 each axis goes from 1 to 0.8; release sets exactly 1
				// rather than undoing the change.
				go.transform.localScale += new Vector3(ScaleSize, ScaleSize, ScaleSize);
				if (PlaySound)
					SoundManager.Instance.PlayUiSound("button_click");
			}
			else
				go.transform.localScale = new Vector3(1, 1, 1);
		}
	}
}
