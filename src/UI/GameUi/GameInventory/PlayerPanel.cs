/*
 * The player's inventory screen, showing equipment, the bag, selected-item info and an optional
 * child panel chosen by show parameters. OnInitialize wires the buttons and subpanels and then
 * hides the panel. Showing it switches the HUD to inventory mode and locks quick-slot selection
 * and movement; CloseClicked undoes those steps. ShowWithParams stores parameters, rebuilds the
 * child panel and shows.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI.GameUi.Electricity;
using Assets.Scripts.UI.GameUi.Farming;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
	public class PlayerPanel : UiBasePanelView
	{
		public EquipmentPanel EquipmentPanel;
		public InventorySlotsPanel BagInventorySlotsPanel;
		public UiSelectedSlotItemInfoWidget SelectedItemInfoWidget;
		public GameObject CraftModeButton;

		public GameObject CloseButton;
		public UIWidget RootForChildPanels;

		/// <summary>
		/// At most one child panel exists at a time; it is closed whenever a new set of parameters
		/// is shown.
		/// </summary>
		private UiBasePanelView _childPanel;


		protected override void OnInitialize()
		{
			SelectedItemInfoWidget.Initialize(GameManager);

            // The close button is optional, but CraftModeButton has no null check and must be
            // assigned.
            if (CloseButton != null)
                UIEventListener.Get(CloseButton).onClick += CloseClicked;

			UIEventListener.Get(CraftModeButton).onClick += CraftModeClicked;

			EquipmentPanel.Init(GameManager);
			BagInventorySlotsPanel.Init(GameManager);
            BagInventorySlotsPanel.SetInventory(Player.InventoryController.PlayerInventory.BagInventory);

            
            // The panel starts hidden and is brought up through Show or ShowWithParams.
            Hide();
		}

		protected override void OnShow()
		{
			Player.PlayerUiController.GameScreenView.SetScreenModeIfItsNotEqualsCurrent("HUD_Inventory");
			Player.PlayerUiController.GameScreenView.QuickSlotsPanel.LockSelectedItem(true);
			// The screen mode, the quick-slot lock and the movement lock are all released again in
			// CloseClicked.
			Player.PlayerMovementController.Locked = true;

			BagInventorySlotsPanel.Refresh();
		}

		public UiBasePanelView ShowWithParams(Dictionary<string, object> panelParams)
		{
		    // The parameters are stored first, because InstantiateCustomPanel reads them from
		    // ShowParams.
		    ShowParams = panelParams;
            InstantiateCustomPanel();
            Show();

		    return _childPanel;
		}

		private void InstantiateCustomPanel()
		{
            // The old child is closed before anything new is built, even when the new parameters
            // produce no child.
            if (_childPanel != null)
                _childPanel.Close();


		    if (ShowParams == null)
		        return;

            #region ConverterPanel
            // Keys are checked in a fixed order: converter, inventory box, garden bed, fuel tank,
            // blood station. The first match wins. The converter's value is the template name, and
            // it also needs "startable_object".
            if (ShowParams.ContainsKey("item_convert_panel"))
		    {
                string templateName = ShowParams["item_convert_panel"] as string;

                // An unknown template makes AddChildFromReference return null, and the
                // GetComponent call on the next line then fails.
                var go = GameResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, templateName);

                var panelController = go.GetComponent<ItemConvertPanel>();
		        panelController.Init(GameManager);
		        panelController.SetConverterObject(ShowParams["startable_object"] as Models.Interactive.Interfaces.IStartable);

                _childPanel = panelController;
		    }
            #endregion ConverterPanel
            #region InventoryBoxPanel
            else if (ShowParams.ContainsKey("inventory_box_panel"))
		    {
                string templateName = "InventoryBoxPanel";

                var go = GameResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, templateName);

                var panelController = go.GetComponent<InventorySlotsPanel>();
                panelController.Init(GameManager);
                panelController.SetInventory(ShowParams["inventory_box_panel"] as Controllers.InventoryData.Inventory);
                panelController.Refresh();

                _childPanel = panelController;
            }
            #endregion InventoryBoxPanel
            #region GardenBedPanel
            else if (ShowParams.ContainsKey("garden_bed_panel"))
		    {
                string templateName = "GardenBedPanel";

                var go = GameResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, templateName);

                var panelController = go.GetComponent<GardenBedPanel>();
                panelController.Init(GameManager);
                panelController.SetGardenBed(ShowParams["garden_bed_panel"] as Controllers.World.Farming.GardenBedController);

                panelController.Refresh();

                _childPanel = panelController;
            }
            #endregion GardenBedPanel
            #region FuelTankPanel
            else if (ShowParams.ContainsKey("fuel_tank_panel"))
            {
                string templateName = "FuelTankPanel";

                var go = GameResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, templateName);

                var panelController = go.GetComponent<FuelTankPanel>();
                panelController.Init(GameManager);
                // The fuel tank takes its model from the "model" key, not from its own key. A null
                // or wrong-typed model leaves the panel unbound.
                var model = ShowParams["model"] as Models.Interactive.Electricity.FuelTankInteractive;

                if (model != null)
                    panelController.SetDataContext(model, model.ElectricityManager);

                _childPanel = panelController;
            }
            #endregion FuelTankPanel
            #region BloodClearingStationPanel
            else if (ShowParams.ContainsKey("blood_clearing_station_panel"))
            {
                string templateName = "BloodClearingStationPanel";

                var go = GameResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, templateName);

                var panelController = go.GetComponent<BloodClearingStationPanel>();
                panelController.Init(GameManager);
                panelController.SetInventories(ShowParams["blood_clearing_station_panel"] as Controllers.InventoryData.Inventory);

                _childPanel = panelController;
            }
            #endregion BloodClearingStationPanel

            // Stretches the child's widget to fill RootForChildPanels around its center. For
            // example, a root of 800x600 gives a rect starting at (-400,-300) with size 800x600.
            if (_childPanel != null)
		    {
		        var widget = _childPanel.GetComponent<UIWidget>();
                if (widget != null)
                    widget.SetRect(-RootForChildPanels.localSize.x * 0.5f, -RootForChildPanels.localSize.y * 0.5f, RootForChildPanels.localSize.x, RootForChildPanels.localSize.y);
            }
		}

		/// <summary>
		/// Releases in turn the quick-slot lock, the panel, the screen mode (back to the previous
		/// one), the held item view and the movement lock.
		/// </summary>
		private void CloseClicked(GameObject go)
		{
			Player.PlayerUiController.GameScreenView.QuickSlotsPanel.LockSelectedItem(false);
			Hide();
			Player.PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
			Player.PlayerEquipmentController.UpdateItem();
		    Player.PlayerMovementController.Locked = false;
		}

		private void CraftModeClicked(GameObject go)
		{
			// CloseClicked ignores its argument, so null is passed. The panel closes completely
			// before the craft panel is shown.
			CloseClicked(null);
			Player.PlayerUiController.GameScreenView.CraftPanel.Show();
		}
	}
}
