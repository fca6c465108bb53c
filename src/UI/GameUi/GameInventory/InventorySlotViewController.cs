/*
 * Shows one inventory slot's item and handles drag and drop between slots. The item comes from
 * InventorySlot through the virtual ItemHolder property, which subclasses can override to refuse
 * items. UpdateView draws the icon, the stack count and a fill bar for condition or fluid level.
 * Dragging spawns a draggable object and blanks the slot until the drag ends. A drop merges or
 * swaps stacks: directly within one inventory, and across inventories only for a single item,
 * otherwise through a quantity panel.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
	public class InventorySlotViewController : UiBaseWidget
	{
		public UILabel ItemAmountLabel;
		public UISprite ItemIcon;
		public UISprite CategoryIcon;

		public GameObject ConditionObject;
		public UISprite ConditionSprite;

		protected GameObject DragObject;
		/// <summary>
		/// Icon height taken at initialization; every icon is resized to it, and a subclass may set
		/// it after base.OnInitialize.
		/// </summary>
		protected int StartImageHeight;

		/// <summary>
		/// Must be set through SetInventorySlot before any view or drag code runs, since ItemHolder
		/// reads through it.
		/// </summary>
		public InventorySlot InventorySlot { get; protected set; }

		public virtual ItemHolder ItemHolder
		{
			get { return InventorySlot.PlacedItem; }
			set { InventorySlot.PlacedItem = value; }
		}

		protected override void OnInitialize()
		{
			//размер иконки
			StartImageHeight = ItemIcon.height;

			// ConditionObject is optional, so each use checks it for null.
			if (ConditionObject != null)
				ConditionObject.SetActive(false);
		}

		public virtual void SetInventorySlot(InventorySlot inventorySlot)
		{
			InventorySlot = inventorySlot;
		}

		public void UpdateView()
		{
			if (ItemHolder != null)
			{
				ItemIcon.enabled = true;
				ItemIcon.spriteName = ItemHolder.Item.Icon;

				if (!string.IsNullOrEmpty(ItemHolder.Item.CategoryIcon))
				{
					CategoryIcon.gameObject.SetActive(true);
					CategoryIcon.spriteName = ItemHolder.Item.CategoryIcon;
					CategoryIcon.SetSpriteSizeByHeight(40, 40);
				}
				else
				{
					CategoryIcon.gameObject.SetActive(false);
				}


				// Non-stackable items show no count.
				if (ItemHolder.Item.IsStackable)
					ItemAmountLabel.text = ItemHolder.Amount.ToString();
				else
					ItemAmountLabel.text = string.Empty;

				//пропорции иконок
				ItemIcon.SetSpriteSizeByHeight(StartImageHeight, StartImageHeight);

				//показ состояния предмета
				if (ConditionObject != null)
				{
					// Breakability is tested first, so a breakable fluid can shows its condition,
					// not its fluid level.
					if (ItemHolder.Item.IsBreakable)
					{
						ConditionObject.SetActive(true);
						// Condition 30 with MaxConditionPoints 60 fills half the bar.
						ConditionSprite.fillAmount = ItemHolder.Condition / (ItemHolder.Item.MaxConditionPoints);
					}
					else if (ItemHolder.Item is ItemFluidCan)
					{
						ConditionObject.SetActive(true);
						ConditionSprite.fillAmount = ItemHolder.FluidAmount / (ItemHolder.Item as ItemFluidCan).CanVolume;
					}
					else
					{
						ConditionObject.SetActive(false);
					}
				}
			}
			else
			{
				ClearView();
			}
		}

		private void InstantiateDragObject()
		{
			// The drag object is a child of this slot, placed at its local origin with unit scale
			// and bound to this slot's InventorySlot.
			DragObject = GameResourcesManager.AddChildFromReference(gameObject, "InventoryDraggableItem");
			DragObject.transform.localPosition = Vector3.zero;
			DragObject.transform.localScale = Vector3.one;

			InventoryDraggableItem invDragItem = DragObject.GetComponent<InventoryDraggableItem>();
			invDragItem.Init(InventorySlot);
		}


		private void ClearView()
		{
			//визульные компоненты
			ItemIcon.enabled = false;
			ItemAmountLabel.text = string.Empty;
			if (CategoryIcon.gameObject != null)
				CategoryIcon.gameObject.SetActive(false);
			if (ConditionObject != null)
				ConditionObject.SetActive(false);
		}

		//drag&drop

		private void OnDragStart()
		{
			//очищение при новом перетаскивании
			ClearItemInfoData();

			// An empty slot has nothing to drag; OnDrag and OnDragEnd return on the same check.
			if (ItemHolder == null)
				return;

			InstantiateDragObject();
			// The slot looks empty while its item is dragged; OnDragEnd redraws it.
			ClearView();
		}

		private void OnDrag(Vector2 delta)
		{
			if (ItemHolder == null)
				return;

			//меняем координаты перетаскиваемого объекта
			Vector3 vector = DragObject.transform.localPosition;
			// Pointer delta is scaled by the UI root's pixel size adjustment before moving the
			// drag object.
			float pix = GameManager.DisplayManager.UIRoot.pixelSizeAdjustment;
			vector.x += delta.x * pix;
			vector.y += delta.y * pix;
			DragObject.transform.localPosition = vector;
		}

		private void OnDragEnd()
		{
			if (ItemHolder == null)
				return;

			//уничтожает перетаскиваемый объект(отпущены за пределами слотов)
			Destroy(DragObject);

			// Redraws from the current holder, so the slot shows whatever it holds after any drop.
			UpdateView();
		}

		private void OnDrop(GameObject go)
		{
			//получаем слот, на который бросили предмет
			InventorySlotViewController invSlotView = go.GetComponent<InventorySlotViewController>();

			//если есть ItemHolder, то обрабатываем
			if (invSlotView != null && invSlotView.ItemHolder != null)
				AnotherSlotDropped(invSlotView);
		}

		private void OnClick()
		{
			//показ данных о предмете
			UiSelectedSlotItemInfoWidget itemInfoWidget = GameManager.LevelManager.Player.PlayerUiController.GameScreenView.PlayerPanel.SelectedItemInfoWidget;

			// Sets the info widget only when it shows a different item.
			if (itemInfoWidget != null && itemInfoWidget.GetCurrentItem() != ItemHolder)
				itemInfoWidget.SetItem(ItemHolder);
		}

		/// <summary>
		/// Slots sharing one BaseInventory merge or swap directly; otherwise the cross-inventory
		/// rules apply.
		/// </summary>
		protected virtual void AnotherSlotDropped(InventorySlotViewController slotViewContr)
		{
			//если инвентарь в котором один и тот же, то перемещаем внутри него
			if (slotViewContr.InventorySlot.BaseInventory == InventorySlot.BaseInventory)
				MoveInsideInventory(slotViewContr);
			else
				MoveFromAnotherInventory(slotViewContr);
		}

		protected void MoveInsideInventory(InventorySlotViewController slotViewContr)
		{
			//если в ячейке уже есть предмет того же типа, то добавляем
			if (ItemHolder != null && IsSameStackType(ItemHolder, slotViewContr.ItemHolder) && ItemHolder.Amount + slotViewContr.ItemHolder.Amount <= ItemHolder.Item.MaxInSlot)
			{
				// Example: 3 + 5 gives 8 here, if 8 fits in one slot; otherwise the two swap. The
				// source holder is then removed and its slot emptied.
				ItemHolder.Amount += slotViewContr.ItemHolder.Amount;
				// Both slots share this inventory here, so removal goes through it.
				InventorySlot.BaseInventory.Remove(slotViewContr.ItemHolder);

				slotViewContr.ItemHolder = null;

				UpdateView();
				slotViewContr.UpdateView();
			}
			else//иначе меняем местами
			{
				// Plain swap through a temporary; if this slot is empty, the source slot receives
				// null.
				ItemHolder temp = slotViewContr.ItemHolder;
				slotViewContr.ItemHolder = ItemHolder;
				ItemHolder = temp;

				slotViewContr.UpdateView();
				UpdateView();
			}
		}

		protected void MoveFromAnotherInventory(InventorySlotViewController slotViewContr)
		{
			// A single item merges or swaps at once; larger stacks go to the quantity panel.
			if (slotViewContr.ItemHolder.Amount == 1)
			{
				// Only one item is added, so there must be room for one: 9 of a maximum of 10
				// takes it, 10 does not.
				if (ItemHolder != null && IsSameStackType(ItemHolder, slotViewContr.ItemHolder) && ItemHolder.Amount < ItemHolder.Item.MaxInSlot)
				{
					ItemHolder.Amount += slotViewContr.ItemHolder.Amount;
					// The inventories differ, so the holder is removed from the source slot's own
					// inventory.
					slotViewContr.InventorySlot.BaseInventory.Remove(slotViewContr.ItemHolder);
					slotViewContr.ItemHolder = null;

					UpdateView();
					slotViewContr.UpdateView();
				}
				else
				{
					//берем ItemHolder из ячейки
					ItemHolder temp = ItemHolder;
					//перекидываем ItemHolder из другого инвентаря в текущий
					ItemHolder = slotViewContr.ItemHolder;

					//дропнутому меняем текущий
					slotViewContr.ItemHolder = temp;
					// An equipment slot that refuses the item keeps its own, so this slot keeps its item too.
					if (slotViewContr.ItemHolder != temp)
						ItemHolder = temp;

					slotViewContr.UpdateView();
					UpdateView();
				}
			}
			else
			{
				//если в стаке больше 1 предмета, то показываем панельку выбора количества
				MoveToInventoryPanel moveToInventoryPanel = GameManager.DisplayManager.ShowPanelView("MoveToInventoryPanel", null) as MoveToInventoryPanel;
				// Nothing moves here; the source and target slots are handed to the panel.
				moveToInventoryPanel.SetData(slotViewContr, this);
			}
		}

		private bool IsSameStackType(ItemHolder itemHolder1, ItemHolder itemHolder2)
		{
			// Matches when the first item's Names contain the second item's first name and the
			// first item is stackable; swapping the arguments can change the result.
			return itemHolder1.Item.Names.Contains(itemHolder2.Item.Names[0]) & itemHolder1.Item.IsStackable;
		}

		private void ClearItemInfoData()
		{
			// Starting a new drag clears the selected item info.
			UiSelectedSlotItemInfoWidget itemInfoWidget = GameManager.LevelManager.Player.PlayerUiController.GameScreenView.PlayerPanel.SelectedItemInfoWidget;
			if (itemInfoWidget != null)
				itemInfoWidget.SetItem(null);
		}
	}
}
