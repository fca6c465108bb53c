/*
 * Two widgets draw a converter's progress by polling the shared ItemProcessStatus every frame. One
 * shows the cooking item, its progress, remaining time and skip price with a skip button; the
 * other shows how much of the current fuel unit has burned. Each hides its root when there is
 * nothing to show and shows it again when data appears. SetStatusData binds the status; until then
 * both stay hidden.
 */
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class ItemConvertStatusWidget : UiBaseWidget
    {
        public UISprite InnerResourceIcon;
        public UISprite FullProgressFilledSprite;
        public UILabel FullProgressTimeInfoLabel;
        public GameObject SkipButton;
        public UILabel SkipPriceLabel;

        private IStartable _startableObject;
        private ItemProcessStatus _processStatus;

        protected override void OnInitialize()
        {
            UIEventListener.Get(SkipButton).onClick += OnSkipButtonClicked;
        }

        /// <summary>
        /// Keeps the object for skipping and its live status for polling.
        /// </summary>
        public void SetStatusData(IStartable startableObject)
        {
            _startableObject = startableObject;
            _processStatus = startableObject.GetWorkStatus();
        }

        private void Update()
        {
            if (_processStatus != null)
            {
                if (_processStatus.ItemProcessing != null)
                {
                    if (!IsEnabled())
                        Root.SetActive(true);

                    SkipPriceLabel.text = _processStatus.SkipPrice.ToString();

                    UpdateInnerItemIconSprite();
                    // Fill is elapsed over full time: 30 of 120 seconds gives 0.25, and the label
                    // shows the 90 seconds left.
                    FullProgressFilledSprite.fillAmount = _processStatus.CurrentResourceConversionTime/ _processStatus.FullResourceConversionTime;
                    FullProgressTimeInfoLabel.text = GameHelper.GetLocalizedTimeSpan((_processStatus.FullResourceConversionTime - _processStatus.CurrentResourceConversionTime));
                    
                }
                else if(IsEnabled())
                    Root.SetActive(false);
            }
            else if (IsEnabled())
                Root.SetActive(false);
        }


        /// <summary>
        /// The sprite is reassigned and resized to 100 by 100 only when the icon is hidden or has
        /// changed, not on every frame.
        /// </summary>
        private void UpdateInnerItemIconSprite()
        {
            if (_processStatus.ItemProcessing != null)
            {
                if (InnerResourceIcon.enabled == false)
                {
                    InnerResourceIcon.spriteName = _processStatus.ItemProcessing.Icon;
                    GameHelper.SetSpriteSizeByHeight(InnerResourceIcon, 100, 100);
                    InnerResourceIcon.enabled = true;
                }
                else if (InnerResourceIcon.spriteName != _processStatus.ItemProcessing.Icon)
                {
                    InnerResourceIcon.spriteName = _processStatus.ItemProcessing.Icon;
                    GameHelper.SetSpriteSizeByHeight(InnerResourceIcon, 100, 100);
                }
            }
            else if (InnerResourceIcon.enabled == true)
            {
                InnerResourceIcon.enabled = false;
            }
        }

        /// <summary>
        /// The startable object decides whether the skip is allowed and charges for it.
        /// </summary>
        private void OnSkipButtonClicked(GameObject go)
        {
            _startableObject.SkipIteration();
        }
    }

    /// <summary>
    /// Fuel progress counterpart, bound the same way but without a skip action.
    /// </summary>
    public class ItemConvertFuelStatusWidget : UiBaseWidget
    {

        public UISprite FuelFilledSprite;
        public UILabel FuelTimeInfoLabel;

        private ItemProcessStatus _processStatus;


        public void SetStatusData(IStartable startableObject)
        {

            _processStatus = startableObject.GetWorkStatus();
        }

        private void Update()
        {
            // Shown only while a fuel unit is loaded.
            if (_processStatus != null && _processStatus.ItemFuel != null)
            {
                if(!IsEnabled())
                    Root.SetActive(true);

                // Example: 5 of 20 seconds burned gives a fill of 0.25 and 15 seconds left.
                FuelFilledSprite.fillAmount = _processStatus.CurrentFuelBurnTime/_processStatus.FullFuelBurnTime;
                FuelTimeInfoLabel.text = GameHelper.GetLocalizedTimeSpan((_processStatus.FullFuelBurnTime - _processStatus.CurrentFuelBurnTime));
            }
            else if(IsEnabled())
                Root.SetActive(false);
        }
    }
}
