using Assets.Scripts.Controllers.GiveawaySystem;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
    /// <summary>
    /// One bonus-day card of UiDailyBonusPanel: day, gift, and the claim button shown only on the
    /// day that can be taken now.
    /// </summary>
    public class DailyBonusController : MonoBehaviour
    {
        public UILabel DayLabel;
        public UILabel GiftLabel;
        public GameObject GetBonusButton;
        public GameObject TakenMarker;
        public Animation GetBonusAnimation;

        public void Init(DailyBonusModel bonusModel)
        {
            DayLabel.text = bonusModel.Day.ToString();
            GiftLabel.text = bonusModel.Gift.ToString();
            GetBonusButton.SetActive(bonusModel.State == DailyBonusState.Now);
            TakenMarker.SetActive(bonusModel.State == DailyBonusState.Taked);
        }

        public void StartGetBonusAnimation()
        {
            // The button goes at once, so the panel's claim handler cannot run twice before it
            // closes.
            GetBonusButton.SetActive(false);
            TakenMarker.SetActive(true);
            GetBonusAnimation.Play();
        }
    }
}
