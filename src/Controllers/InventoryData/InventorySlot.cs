/*
 * Holds at most one item for an inventory and converts it to and from its save model. Loading
 * rebuilds the item through ItemHolder, and an empty slot saves a null PlacedItem.
 */
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.SaveModels;
using UnityEngine;

namespace Assets.Scripts.Controllers.InventoryData
{
	public class InventorySlot
	{
		public ItemHolder PlacedItem;

		public InventorySlot(Inventory baseInventory)
		{
			BaseInventory = baseInventory;
		}

		public InventorySlot(InventorySlotSaveModel saveModel, Inventory baseInventory)
		{
			BaseInventory = baseInventory;

			// A save model with no item leaves PlacedItem null, so the slot loads empty.
			if (saveModel.PlacedItem != null) PlacedItem = new ItemHolder(saveModel.PlacedItem);
		}

		public Inventory BaseInventory { get; protected set; }

		public InventorySlotSaveModel GetModel()
		{
			var saveModel = new InventorySlotSaveModel();

			if (PlacedItem == null) saveModel.PlacedItem = null;
			else saveModel.PlacedItem = PlacedItem.GetModel();

			return saveModel;
		}
	}
}
