/*
 * Turns inventory items into world objects placed at the player's carry point. When something is
 * dropped onto this object, the dragged slot's item holder goes to CreateWorldObject, and then the
 * slot is emptied and redrawn. CreateWorldObjectsFromRecipe does the same for each entry of an
 * item's recipe. Init must run first, because every creation path reads the level manager through
 * the stored game manager.
 */
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;
using Assets.Scripts.Models;
using Assets.Scripts.Controllers.World.Base;

using Assets.Scripts.Models.Items;

namespace Assets.Scripts.Controllers
{
	public class DropPlaceController : MonoBehaviour
	{
		private GameManager _gameManager;

		public void Init (GameManager gameManager)
		{
			_gameManager = gameManager;
		}

		/// <summary>
		/// Private and not called by the shown code; it receives the dropped object as a message
		/// and passes it straight on.
		/// </summary>
		private void OnDrop(GameObject go)
		{
			DropObject(go);
		}

		private void DropObject(GameObject go)
		{
			var item = go.GetComponent<InventorySlotViewController>();
			// Only slot views that actually hold an item are handled; any other dropped object is
			// ignored.
			if (item != null && item.ItemHolder != null)
			{
				CreateWorldObject(item.ItemHolder);
				// The slot is cleared only after the world object exists, so the item ends up in
				// the world instead of in both places.
				item.ItemHolder = null;
				item.UpdateView();
			}
		}

		public void CreateWorldObjectsFromRecipe(ItemBase item)
		{
			foreach (var pair in item.Recipe)
			{
				var itemh = FactoryManager.ItemHolderFactory.GetItem(pair.Key, pair.Value);
				CreateWorldObject(itemh);
			}
		}

		public void CreateWorldObject(ItemHolder item)
		{
			// Stackable amounts are split into full stacks plus one remainder stack. For example,
			// Amount 25 with MaxInSlot 10 gives rest 5, which makes one world item of 5 and then
			// two of 10. Amount 20 gives rest 0 and two items of 10. An amount of zero or less
			// creates nothing.
			if (item.Item.IsStackable)
			{
				if (item.Amount > 0)
				{
					var restStackable = item.Amount % item.Item.MaxInSlot;
					int countFullStackable = 0;
					if (restStackable == 0)
						countFullStackable = item.Amount / item.Item.MaxInSlot;
					else
					{
						countFullStackable = (item.Amount - restStackable) / item.Item.MaxInSlot;

						_gameManager.LevelManager.WorldObjectsCreator
                            .CreateWorldItem(FactoryManager.ItemHolderFactory.GetItem(item.Item.Names[0], restStackable),
                            _gameManager.LevelManager.Player.WorldInteractionController.CarryObjectPoint.transform.position, 
                            Vector3.zero);
					}

					for (int i = 0; i < countFullStackable; ++i)
						_gameManager.LevelManager.WorldObjectsCreator.CreateWorldItem(FactoryManager.ItemHolderFactory.GetItem(item.Item.Names[0], item.Item.MaxInSlot),
                            _gameManager.LevelManager.Player.WorldInteractionController.CarryObjectPoint.transform.position,
                            Vector3.zero);
				}
			}
			else
			{
				// Non-stackable items create one world object per unit, and every one is passed
				// the same holder.
				for (int i = 0; i < item.Amount; ++i)
					_gameManager.LevelManager.WorldObjectsCreator.CreateWorldItem(item, 
                        _gameManager.LevelManager.Player.WorldInteractionController.CarryObjectPoint.transform.position,
                        Vector3.zero);
			}
		}
	}
}
