/*
 * Dialog for an electric consumer that shows its consumption and lets the player pick which switch
 * line feeds it. SetDataContext fills the popup with every switch's line id from the manager and
 * preselects the current parent switch. A new pick is resolved through the manager and passed to
 * the consumer.
 */
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Electricity
{
    public class ElectricConsumerDialogView : UiBaseDialogView
    {
        public GameObject CloseButton;
        public UIPopupList PopupList;
        public UILabel Title;
        public UILabel SelectedItemLabel;
        public UILabel ConsumptionAmount;

        private ElectricityManager _manager;
        private ElectricConsumer _consumer;

        public Color StartColor;
        public Color StopColor;
        private ElectricConsumer _electricConsumer;
        /// <summary>
        /// Set by RefreshList so that the next popup change notification is ignored once and then
        /// cleared.
        /// </summary>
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

            // Acts only when the pick differs from the shown label and names a known switch; the
            // label is updated only after the lookup succeeds.
            if (SelectedItemLabel.text != PopupList.value)
            {
                var targetSwitch = _manager.GetSwitchById(PopupList.value);
                if (targetSwitch != null)
                {
                    SelectedItemLabel.text = PopupList.value;
                    _consumer.OnChangeSwitch(targetSwitch);
                }
            }
        }

        private void OnCloseButtonClicked(GameObject go)
        {
            Close();
        }

        public void SetDataContext(ElectricConsumer dataContext, ElectricityManager manager)
        {
            _consumer = dataContext;
            _manager = manager;
            Title.text = "Electric consumer";
            ConsumptionAmount.text = _consumer.Consumption.ToString();
            RefreshList();

            if (_consumer.ParentSwitch != null && PopupList.items.Contains(_consumer.ParentSwitch.LineId))
            {
                // The label's localization component is turned off so that the raw line id it now
                // shows is left in place.
                SelectedItemLabel.GetComponent<UILocalize>().enabled = false;
                SelectedItemLabel.text = _consumer.ParentSwitch.LineId;
                PopupList.value = _consumer.ParentSwitch.LineId;
            }
        }

        private void RefreshList()
        {
            _refreshListFlag = true;
            PopupList.items.Clear();
            var switches = _manager.Switches;

            foreach (var sw in switches)
                PopupList.items.Add(sw.LineId);
        }

        private void OnDestroy()
        {
        }
    }
}
