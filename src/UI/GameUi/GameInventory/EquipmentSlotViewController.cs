using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
	/// <summary>
	/// Slot for one wear point; it only accepts clothing whose WearPointType equals WearPoint.
	/// </summary>
	public class EquipmentSlotViewController : InventorySlotViewController
	{
		public WearPoint WearPoint;

		public override ItemHolder ItemHolder
		{
			get { return GetCurrentItem(); }
			set
			{
				// A non-matching item is refused and the slot keeps its item (the swaps check for
				// that and undo their other half); only null clears it.
				if (value != null)
				{
					if (value.Item is ItemClothing && (value.Item as ItemClothing).WearPointType == WearPoint)
						SetCurrentItem(value);
				}
				else
					SetCurrentItem(null);
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			// Set after the base call, which reads the height from ItemIcon, so the fixed 90 wins.
			StartImageHeight = 90;
		}

		public ItemHolder GetCurrentItem()
		{
			return InventorySlot.PlacedItem;
		}

		public void SetCurrentItem(ItemHolder itemHolder)
		{
			InventorySlot.PlacedItem = itemHolder;
		}

		protected override void AnotherSlotDropped(InventorySlotViewController slotViewContr)
		{
			//если не тот слот, то не будет обрабатываться
			if (slotViewContr.ItemHolder.Item is ItemClothing && (slotViewContr.ItemHolder.Item as ItemClothing).WearPointType == WearPoint)
				base.AnotherSlotDropped(slotViewContr);
		}
	}
}
