/*
 * Dialog that links a gas generator to a control unit. SetDataContext stores the generator and
 * manager, shows the generator's power, fills the popup with every unit id from the manager, and
 * preselects the current unit when the list holds it. A selection the player makes is resolved
 * through the manager and passed to the generator. RefreshList raises a one-shot flag that
 * swallows the next onChange, so rebuilding or presetting the popup does not relink the generator.
 */
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Electricity
{
    /// <summary>
    /// Lets the player choose which control unit a generator feeds, from every unit the manager
    /// knows.
    /// </summary>
    public class GeneratorDialogView : UiBaseDialogView
    {
        public GameObject CloseButton;
        public UIPopupList PopupList;
        public UILabel Title;
        public UILabel SelectedItemLabel;
        public UILabel PowerLabel;

        private ElectricityManager _manager;
        private GasGeneratorInteractive _generator;

        /// <summary>
        /// Set by RefreshList so the next onChange is swallowed and rebuilding or presetting the
        /// list does not relink the generator.
        /// </summary>
        private bool _refreshListFlag;

        protected override void OnInitialize()
        {
            UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
            // EventDelegate.Set replaces any earlier handler, so reinitializing never doubles this
            // callback; OnClose therefore only removes the click listener.
            EventDelegate.Set(PopupList.onChange, OnSelectionChanged);
        }

        private void OnSelectionChanged()
        {
            if (_refreshListFlag)
            {
                _refreshListFlag = false;
                return;
            }

            // An id the manager cannot resolve is ignored: the label and the generator's link stay
            // as they were.
            var targetEcu = _manager.GetEcuById(PopupList.value);
            if (targetEcu != null)
            {
                SelectedItemLabel.text = PopupList.value;
                _generator.OnEcuChanged(targetEcu);
            }
        }

        private void RefreshList()
        {
            // The flag is raised before the items change, so the onChange that the rebuild or the
            // preset value triggers is the one that gets dropped.
            _refreshListFlag = true;
            PopupList.items.Clear();
            var controlUnits = _manager.ControlUnits;

            foreach (var ecu in controlUnits)
                PopupList.items.Add(ecu.Id);
        }

        public override void OnClose()
        {
            UIEventListener.Get(CloseButton).onClick -= OnCloseButtonClicked;
        }

        private void OnCloseButtonClicked(GameObject go)
        {
            Close();
        }

        public void SetDataContext(GasGeneratorInteractive dataContext, ElectricityManager manager)
        {
            _generator = dataContext;
            _manager = manager;

            Title.text = "Generator";
            PowerLabel.text = _generator.Power.ToString();
            RefreshList();

            // The unit is preselected only when it exists and its id is among the listed units.
            if (_generator.ParentEcu != null && PopupList.items.Contains(_generator.ParentEcu.Id))
            {
                // The localizer is turned off so it cannot replace the raw unit id with localized
                // text.
                SelectedItemLabel.GetComponent<UILocalize>().enabled = false;
                SelectedItemLabel.text = _generator.ParentEcu.Id;
                // Setting the value raises onChange, which the flag from RefreshList swallows.
                PopupList.value = _generator.ParentEcu.Id;
            }
        }
    }
}
