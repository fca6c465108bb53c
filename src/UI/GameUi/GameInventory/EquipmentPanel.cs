/*
 * Binds four equipment slot views to the player's equipment inventory. Slots 0 to 3 become head,
 * body, legs and feet. The drop place is also initialized so that items dragged onto it leave the
 * inventory. UpdateEquipmentView redraws all four views after the equipment changes.
 */
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
	public class EquipmentPanel : UiBasePanelView
    {
        public EquipmentSlotViewController HatSlotView;
        public EquipmentSlotViewController VestSlotView;
        public EquipmentSlotViewController PantsSlotView;
        public EquipmentSlotViewController BootsSlotView;

		public DropPlaceController DropPlace;

        /// <summary>
        /// Each view is initialized, bound to its slot and given its wear point before it is drawn.
        /// The equipment inventory must hold at least four slots.
        /// </summary>
        protected override void OnInitialize()
        {
			DropPlace.Init(GameManager);
			var pvc = GameManager.LevelManager.Player;

			var EquipmentInventory = pvc.InventoryController.PlayerInventory.EquipmentInventory;

            HatSlotView.Initialize(GameManager);
			HatSlotView.SetInventorySlot(EquipmentInventory.Slots[0]);
            HatSlotView.WearPoint = WearPoint.Head;
            HatSlotView.UpdateView();

            VestSlotView.Initialize(GameManager);
            VestSlotView.SetInventorySlot(EquipmentInventory.Slots[1]);
            VestSlotView.WearPoint = WearPoint.Body;
            VestSlotView.UpdateView();

            PantsSlotView.Initialize(GameManager);
            PantsSlotView.SetInventorySlot(EquipmentInventory.Slots[2]);
            PantsSlotView.WearPoint = WearPoint.Legs;
            PantsSlotView.UpdateView();

            BootsSlotView.Initialize(GameManager);
            BootsSlotView.SetInventorySlot(EquipmentInventory.Slots[3]);
            BootsSlotView.WearPoint = WearPoint.Feet;
            BootsSlotView.UpdateView();
        }

        public void UpdateEquipmentView()
        {
            HatSlotView.UpdateView();
            VestSlotView.UpdateView();
            PantsSlotView.UpdateView();
            BootsSlotView.UpdateView();
        }
    }
}
