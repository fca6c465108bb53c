using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    /// <summary>
    /// One slot of the quick-use bar. Drag and drop work as in any inventory slot; a click goes
    /// to the parent panel, which selects the slot and uses its item.
    /// </summary>
    public class QuickSlotViewController : InventorySlotViewController
    {
        public GameObject SelectedObject;

        private bool _selected;

        public QuickslotsPanel ParentPanel { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                if (SelectedObject != null)
                    SelectedObject.SetActive(_selected);
            }
        }

        private void OnClick()
        {
            ParentPanel.OnSlotClicked(gameObject);
        }
    }
}
