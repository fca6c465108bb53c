/*
 * Shows a progress bar under a root object, with a fill sprite and an optional localized label.
 */
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
    public class UiProgressBarController : MonoBehaviour
    {
        public GameObject Root;

        public UISprite FillSprite;

        public UILabel ProgressBarLabel;

        public void Enable()
        {
            Root.SetActive(true);
        }

        public void Disable()
        {
            Root.SetActive(false);
        }

        public bool IsEnabled()
        {
            return Root.activeSelf;
        }

        public void DisableTextLabel()
        {
            ProgressBarLabel.enabled = false;
        }

        public void SetFillAmount(float fillAmount)
        {
            if (!Root.activeSelf)
                Enable();
            // Setting the fill shows the bar if it is hidden and clamps the value to 0..1, so 1.5
            // fills the bar completely.
            FillSprite.fillAmount = Mathf.Clamp(fillAmount, 0, 1);
        }

        public void SetFillAmount(float fillAmount, string textToWrite)
        {
            SetFillAmount(fillAmount);
            ProgressBarLabel.enabled = true;
            // The text is treated as a localization key, so the label shows its translation rather
            // than the string as passed.
            ProgressBarLabel.text = Localization.Get(textToWrite);
        }
    }
}
