/*
 * Dialog for an electric switch that shows its line id and consumption and lets the player choose
 * which control unit powers the line. The popup lists every control unit id from the manager, and
 * picking one resolves it through the manager and hands it to the switch.
 */
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Interactive.Electricity.ControlUnit;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Electricity
{
    public class ElectricSwitchDialogView : UiBaseDialogView
    {
        public GameObject CloseButton;
        public UIPopupList PopupList;
        public UILabel Title;
        public UILabel SelectedItemLabel;
        public UILabel LineConsumptionLabel;

        private ElectricityManager _manager;
        private ElectricSwitchInteractive _switch;

        private bool _refreshListFlag;

        protected override void OnInitialize()
        {
            UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
            EventDelegate.Set(PopupList.onChange, OnSelectionChanged);
        }

        private void OnSelectionChanged()
        {
            if (_refreshListFlag)
            {
                _refreshListFlag = false;
                return;
            }

            // There is no comparison with the label here, so picking the current unit again still
            // calls OnEcuChanged.
            var targetEcu = _manager.GetEcuById(PopupList.value);
            if (targetEcu != null)
            {
                SelectedItemLabel.text = PopupList.value;
                _switch.OnEcuChanged(targetEcu);
            }
        }

        private void RefreshList()
        {
            // Makes OnSelectionChanged skip the next change notification, once.
            _refreshListFlag = true;
            PopupList.items.Clear();
            var controlUnits = _manager.ControlUnits;

            foreach (var ecu in controlUnits)
                PopupList.items.Add(ecu.Id);
        }

        public override void OnClose()
        {
            // Undoes the click subscription made in OnInitialize.
            UIEventListener.Get(CloseButton).onClick -= OnCloseButtonClicked;
        }

        private void OnCloseButtonClicked(GameObject go)
        {
            Close();
        }

        public void SetDataContext(ElectricSwitchInteractive dataContext, ElectricityManager manager)
        {
            _switch = dataContext;
            _manager = manager;

            Title.text = _switch.LineId;
            LineConsumptionLabel.text = _switch.Consumption.ToString();
            RefreshList();

            // Preselection happens only when the current parent unit is among the listed ids.
            if (_switch.ParentEcu != null && PopupList.items.Contains(_switch.ParentEcu.Id))
            {
                // Localization is disabled on the label so that the raw unit id shown here is
                // kept.
                SelectedItemLabel.GetComponent<UILocalize>().enabled = false;
                SelectedItemLabel.text = _switch.ParentEcu.Id;
                PopupList.value = _switch.ParentEcu.Id;
            }
        }
    }
}
