/*
 * Dialog showing the condition of each car part with a repair button for each. Refresh stores the
 * car controller and writes one label per part. A repair click maps the button's array position to
 * a CarPartType, repairs that part and redraws. Listeners are added in OnInitialize and removed in
 * OnClose.
 */
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.InteractiveItemDialogs
{
    /// <summary>
    /// Condition of each car part, with a repair button per part. Labels and buttons are indexed
    /// by CarPartType, in the enum's order.
    /// </summary>
    public class CarConditionDialogView : UiBaseDialogView
    {
        public GameObject CloseButton;
        /// <summary>
        /// Both arrays are indexed by (int)CarPartType, so each needs an entry at every part value
        /// the controller reports.
        /// </summary>
        public UILabel[] PartConditionLabels;
        public GameObject[] RepairButtons;

        private OihCarController _carController;

        protected override void OnInitialize()
        {
            UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
            // Every repair button shares one handler, which tells the parts apart by the clicked
            // button's array index.
            foreach (var button in RepairButtons)
                UIEventListener.Get(button).onClick += OnRepairButtonClicked;
        }

        public void Refresh(OihCarController carController)
        {
            _carController = carController;

            // Example: oil at 73.6 shows "<localized oil>: 73%".
            foreach (var part in _carController.CarPartsConditions)
                PartConditionLabels[(int)part.Key].text = Localization.Get(_carController.CarPartsNames[part.Key]) + ": " + Mathf.FloorToInt(part.Value) + "%";
        }

        private void OnRepairButtonClicked(GameObject go)
        {
            // Example: the third button in RepairButtons repairs the part whose enum value is 2.
            _carController.RepairCarPart((CarPartType)System.Array.IndexOf(RepairButtons, go));
            // Redraws with the same controller so the repaired part's new percentage shows at
            // once.
            Refresh(_carController);
        }

        private void OnCloseButtonClicked(GameObject go)
        {
            Close();
        }

        public override void OnClose()
        {
            UIEventListener.Get(CloseButton).onClick -= OnCloseButtonClicked;
            // Removes the same handlers OnInitialize added, so a reopened dialog does not fire
            // twice per click.
            foreach (var button in RepairButtons)
                UIEventListener.Get(button).onClick -= OnRepairButtonClicked;
        }
    }
}
