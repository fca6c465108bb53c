/*
 * Dialog for moving some or all of an item from one inventory slot view to another. SetData must
 * be called first to capture the source holder and both views. The scroll bar picks a count
 * between 1 and the stack size, and Update keeps the label in step with it. OK either moves the
 * whole stack or splits part of it off. It then refreshes both views and the player's equipment.
 * Cancel closes the dialog without changing anything.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using System;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class MoveToInventoryPanel : UiBasePanelView
    {
        public GameObject OkButton;
        public GameObject CancelButton;

        public UISprite IconSprite;
        public UILabel ItemNameLabel;
        public UILabel ItemDescriptionLabel;
        public UILabel AmountLabel;

        public UIScrollBar ScrollBar;
        
        private ItemHolder _item;
        private InventorySlotViewController _sourceSlotView, _destSlotView;
        /// <summary>
        /// SetData always sets this to 140 before resizing the icon.
        /// </summary>
        private int _startImageHeight;

        protected override void OnInitialize()
        {
            UIEventListener.Get(OkButton).onClick += OnOkClicked;
            UIEventListener.Get(CancelButton).onClick += OnCancelClicked;
        }

        /// <summary>
        /// Captures the source's holder at call time. The amount range and label in Update come
        /// from that holder.
        /// </summary>
        public void SetData(InventorySlotViewController sourceSlotView, InventorySlotViewController destSlotView)
        {
            _item = sourceSlotView.ItemHolder;
            _sourceSlotView = sourceSlotView;
            _destSlotView = destSlotView;
            
            this.IconSprite.spriteName = this._item.Item.Icon;
            _startImageHeight = 140;
            IconSprite.SetSpriteSizeByHeight(_startImageHeight, _startImageHeight);

            this.ItemNameLabel.text = Localization.Get(_item.Item.LocalizedName);
            this.ItemDescriptionLabel.text = Localization.Get(_item.Item.LocalizedType);
        }

        void Update()
        {
            if(_item != null)
            {
                // Uses the same interpolation as OnOkClicked, so the count the label shows is the
                // count OK moves.
                var currentValue = GameHelper.InterpolateIntValue(1, _item.Amount, ScrollBar.value);
                AmountLabel.text = currentValue+ " / " + _item.Amount;
            }
        }

        public void OnOkClicked(GameObject go)
        {
            if(this._item != null)
            {
                var currentValue = GameHelper.InterpolateIntValue(1, _item.Amount, ScrollBar.value);

                if(currentValue > 0)
                {
                    // Whole-stack branch. If the destination holds a stackable item of the same
                    // kind, the stacks merge and the source holder is removed from its inventory.
                    // Otherwise the two holders swap.
                    if (currentValue == this._item.Amount)
                        if (_destSlotView.ItemHolder != null)
                            if (_destSlotView.ItemHolder.Item.Names.Contains(_sourceSlotView.ItemHolder.Item.Names[0]) && _sourceSlotView.ItemHolder.Item.IsStackable)
                            {
                                _destSlotView.ItemHolder.Amount += currentValue;

                                _sourceSlotView.InventorySlot.BaseInventory.Remove(_sourceSlotView.ItemHolder);
                                _sourceSlotView.ItemHolder = null;
                            }
                            else
                            {
                                var tempItem = _destSlotView.ItemHolder;
                                _destSlotView.ItemHolder = _sourceSlotView.ItemHolder;
                                _sourceSlotView.ItemHolder = tempItem; 
                                // An equipment slot that refuses the item keeps its own, so the destination does too.
                                if (_sourceSlotView.ItemHolder != tempItem)
                                    _destSlotView.ItemHolder = tempItem;
                            }
                        else
                        {
                            // Empty destination: it receives the same holder object, and the
                            // source inventory drops it.
                            _destSlotView.ItemHolder = _sourceSlotView.ItemHolder;

                            _sourceSlotView.InventorySlot.BaseInventory.Remove(_sourceSlotView.ItemHolder);
                            _sourceSlotView.ItemHolder = null;
                        }
                    else
                    if (currentValue < this._item.Amount)
                        if (_destSlotView.ItemHolder == null)
                        {
                            // A new holder with the chosen count fills the empty destination.
                            _destSlotView.ItemHolder = FactoryManager.ItemHolderFactory.GetItem(_sourceSlotView.ItemHolder.Item.Names[0], currentValue);
                            _sourceSlotView.ItemHolder.Amount -= currentValue;
                        }
                        else
                            if (_destSlotView.ItemHolder.Item.Names.Contains(_sourceSlotView.ItemHolder.Item.Names[0]) && _sourceSlotView.ItemHolder.Item.IsStackable)
                            {
                                _destSlotView.ItemHolder.Amount += currentValue;
                                _sourceSlotView.ItemHolder.Amount -= currentValue;
                            }
                            else
                            {
                                // A different item already sits in the destination. The new stack
                                // goes into the destination slot's inventory instead, and the
                                // source is reduced only if Add returns true.
                                if (_destSlotView.InventorySlot.BaseInventory.Add(FactoryManager.ItemHolderFactory.GetItem(_sourceSlotView.ItemHolder.Item.Names[0], currentValue)))
                                    _sourceSlotView.ItemHolder.Amount -= currentValue;
                            }
                            
                    // Both slot views redraw after any branch, so their icons and counts match the
                    // changed holders.
                    _destSlotView.UpdateView();
                    _sourceSlotView.UpdateView();
                }

            }

            // Runs even when no item was set, then hides the panel.
            GameManager.LevelManager.Player.PlayerEquipmentController.UpdateItem();
            this.Hide();
        }

        public void OnCancelClicked(GameObject go)
        {
            this.Close();
        }
    }

}
