/*
 * Shows the plant growing in a garden bed. Init stores the bed and fills the icon, title and yield
 * text once from the item the plant will give. Update then calls Refresh every frame to move the
 * time progress bar and the remaining-time label. Refresh does nothing while the view is inactive,
 * before Init, with no plant, or once growing has finished.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Farming;
using Assets.Scripts.Models;
using Assets.Scripts.UI.UiHelpScripts;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Farming
{
    public class CurrentPlantView : MonoBehaviour
    {
        public UISprite PlantIcon;
        public UILabel PlantTitle;
        public UILabel PlantDescription;
        public UILabel TimeProgressLabel;
        public UISprite TimeProgressSprite;
        public UILabel WaterLabel;
        public UISprite WaterProgressSprite;

        /// <summary>
        /// Null until Init runs, which is why Refresh checks it before reading the bed.
        /// </summary>
        private GardenBedController _gardenBed;

        public void Init(GardenBedController gardenBed)
        {
            _gardenBed = gardenBed;
            UpdateInfo();
        }

        public void UpdateInfo()
        {
            // With no plant, the icon and labels keep whatever they last showed.
            if (_gardenBed.CurrentPlant != null)
            {
                var item = FactoryManager.ItemBasePool.GetItem(_gardenBed.CurrentPlant.FinalItemName);
                PlantIcon.spriteName = item.Icon;
                PlantTitle.text = Localization.Get(item.LocalizedName);
                // The localized format string receives the item name as argument 0 and
                // FinalItemAmount as argument 1.
                PlantDescription.text = string.Format(Localization.Get("ui-you_will_get"), Localization.Get(item.LocalizedName), _gardenBed.CurrentPlant.FinalItemAmount);
            }
        }

        public void Refresh()
        {
            if (gameObject.activeInHierarchy && _gardenBed != null && _gardenBed.CurrentPlant != null && !_gardenBed.IsGrowUpFinished)
            {
                var passedTimeSpan = DateTime.Now.Subtract(_gardenBed.PlantTime);
                // Progress is elapsed seconds over HoursToGrow converted to seconds; e.g. 1.5
                // hours elapsed of a 3-hour plant gives 5400 / 10800 = 0.5.
                var progressValue = (float)(passedTimeSpan.TotalSeconds / (_gardenBed.CurrentPlant.HoursToGrow * 3600f));

                // Once past 1, the bar and label keep their last values instead of overfilling.
                if (progressValue <= 1)
                {
                    TimeProgressSprite.fillAmount = progressValue;
                    // Remaining time is measured to the bed's FinishGrowTime, not derived from the
                    // progress fraction above.
                    TimeProgressLabel.text = Assets.Scripts.UI.UiHelpScripts.GameHelper.GetLocalizedTimeSpan(_gardenBed.FinishGrowTime.Subtract(DateTime.Now));
                }
            }
        }

        /// <summary>
        /// Runs every frame; the guard in Refresh returns without work when there is nothing to
        /// show.
        /// </summary>
        private void Update()
        {
            Refresh();
        }
    }
}
