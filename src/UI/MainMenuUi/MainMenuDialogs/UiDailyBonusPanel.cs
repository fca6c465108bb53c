/*
 * Daily bonus dialog that binds each bonus panel to the model at the same index and finds the
 * bonus whose state is Now. That bonus's button claims the gift, records the day in PlayerPrefs,
 * adds caps and closes the dialog after a delay.
 */
using System.Collections;
using Assets.Scripts.Controllers.GiveawaySystem;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
    public class UiDailyBonusPanel : UiBaseDialogView
    {
        public GameObject ExitButton;

        public DailyBonusController[] BonusPanels;

        private GameObject _currentGetBonusButton;
        private int _currentBonusId;

        private System.Collections.Generic.List<DailyBonusModel> _bonuses;

        protected override void OnInitialize()
        {
            UIEventListener.Get(ExitButton).onClick = ExitClicked;

            _bonuses = GameManager.DataManager.GiveawayManager.DailyBonusesModels;
            // Panels and models are paired by index, so the model list needs at least as many
            // entries as BonusPanels. If several bonuses are in the Now state, the last one wins.
            for (int i = 0; i < BonusPanels.Length; i++)
            {
                BonusPanels[i].Init(_bonuses[i]);
                if (_bonuses[i].State == DailyBonusState.Now)
                {
                    _currentGetBonusButton = BonusPanels[i].GetBonusButton;
                    _currentBonusId = i;
                }
            }
            // If no bonus is in the Now state, no claim handler is attached.
            if(_currentGetBonusButton != null)
            UIEventListener.Get(_currentGetBonusButton).onClick = GetBonus;
        }

        private void GetBonus(GameObject go)
        {
            var curBonus = _bonuses[_currentBonusId];
            var bonusController = BonusPanels[_currentBonusId];

            bonusController.StartGetBonusAnimation();//Anim
            curBonus.State = DailyBonusState.Taked;

            if (PlayerPrefs.HasKey("TakedDailyBonus"))
            {
                string bonus = PlayerPrefs.GetString("TakedDailyBonus");
                // Claimed days are kept as one pipe-separated string. For example, "1|2" becomes
                // "1|2|3" when day 3 is claimed.
                PlayerPrefs.SetString("TakedDailyBonus", bonus + "|" + curBonus.Day);
            }
            else
                PlayerPrefs.SetString("TakedDailyBonus", curBonus.Day.ToString());

            GameManager.ShopManager.InAppController.AddCaps(curBonus.Gift);
            GameManager.DataManager.GiveawayManager.DailyBonusAvailable = false;
            // The coroutine is started by its name as a string, so renaming HideWithDelay would
            // stop the delayed close from running.
            StartCoroutine("HideWithDelay",1.2f);
        }

        IEnumerator HideWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            Close();
            
        }

        private void ExitClicked(GameObject go)
        {
            Close();
        }
    }
}
