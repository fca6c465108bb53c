/*
 * The in-game HUD screen. On initialization it gets the player and craft panels from the display
 * manager, initializes each HUD widget with the game manager, hooks up the options button and
 * enters HUD_Simple. SetScreenMode enables and disables widgets by mode name and records the
 * previous mode, which PlayerPanel returns to through SwitchToPreviousScreenMode. HUD_Inventory is
 * the only mode that sets LockMovement.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.UI.GameUi.Craft;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi
{
	public class GamePlayScreenView : UiBaseScreenView
	{
		public UiPlayerLifeStatsView LifeStatsView;
		public PlayerPanel PlayerPanel;
		public QuickslotsPanel QuickSlotsPanel;
		public CraftPanel CraftPanel;

		public UiResourceIncomeWidget ResourceIncomeWidget;
		public UiMoneyAmountHudView MoneyAmountView;
		public UiGameTimeWidget GameTimeWidget;

		public UiWeaponViewHud WeaponViewHud;
		public UiCraftViewHud CraftViewHud;
		public GameObject NoConstructionGo;
		public UiBaseBuildingStateInfo BaseBuildingStateInfoView;

		public UiActionButtonsView ActionButtons;
		public UiConstructionButtonsView ConstructionButtons;
		public UiModeButtonsView ModeButtons;
		public GameObject OptionsButton;

		public UiScreenCenterView ScreenCenter;
		public UiCarControlWidget CarControlWidget;

		public UiScreenEffectsController UiScreenEffects;

		public UiJoystickController UiJoystickController;


		protected override void OnInitialize()
		{
			SetupInterface();
		}

		private void SetupInterface()
		{
			var player = GameManager.LevelManager.Player;

			// These panels come from the display manager, replacing any value set on the fields;
			// the as cast gives null if the type differs.
			PlayerPanel = GameManager.DisplayManager.ShowPanelView("PlayerPanel") as PlayerPanel;
			CraftPanel = GameManager.DisplayManager.ShowPanelView("CraftPanel") as CraftPanel;

			QuickSlotsPanel.Init(GameManager);
            // Quick slots are bound to the whole player inventory, not just the bag.
            QuickSlotsPanel.SetInventory(player.InventoryController.PlayerInventory);

			MoneyAmountView.Initialize(GameManager);
			GameTimeWidget.Initialize(GameManager);
			LifeStatsView.Initialize(GameManager);
			ResourceIncomeWidget.Initialize(GameManager);
			ScreenCenter.Initialize(GameManager);
			CarControlWidget.Initialize(GameManager);
			CraftViewHud.Initialize(GameManager);
			WeaponViewHud.Initialize(GameManager);

			ActionButtons.Initialize(GameManager);
			ConstructionButtons.Initialize(GameManager);
			ModeButtons.Initialize(GameManager);
			BaseBuildingStateInfoView.Initialize(GameManager);

			UiJoystickController.Init(GameManager);

			UIEventListener.Get(OptionsButton).onClick += OptionsButtonPressed;

			PreviousScreenMode = "HUD_Simple";
			SetScreenMode("HUD_Simple");

			// The no-construction indicator starts hidden whatever the mode.
			NoConstructionGo.SetActive(false);
		}

		/// <summary>
		/// The guard keeps PreviousScreenMode from being overwritten by the same mode. For example,
		/// opening the inventory twice still returns to HUD_Simple and not to HUD_Inventory.
		/// </summary>
		public override void SetScreenModeIfItsNotEqualsCurrent(string screenModeName)
		{
			if (ScreenMode != screenModeName)
				SetScreenMode(screenModeName);
		}

		public override void SetScreenMode(string screenModeName)
		{
			// The previous mode is recorded before switching. For example, going from HUD_Weapon
			// to HUD_Inventory stores HUD_Weapon, so closing the inventory returns there.
			PreviousScreenMode = ScreenMode;
			ScreenMode = screenModeName;
			// LockMovement is cleared on every change and set again only by the inventory branch.
			LockMovement = false;

			// A name that matches no branch changes no widgets, but ScreenMode and
			// PreviousScreenMode are still updated.
			if (screenModeName == "HUD_Simple")
			{
				LifeStatsView.Enable();
				ScreenCenter.Enable();
				CarControlWidget.Disable();
				CraftViewHud.Enable();
				WeaponViewHud.Disable();
				ActionButtons.Enable();
				ConstructionButtons.Disable();
				ModeButtons.Enable();
				GameTimeWidget.Enable();
				QuickSlotsPanel.gameObject.SetActive(true);
				OptionsButton.SetActive(true);
			}
			else if (screenModeName == "HUD_Empty" || screenModeName == "HUD_Sleep")
			{
				LifeStatsView.Disable();
				ScreenCenter.Disable();
				CarControlWidget.Disable();
				CraftViewHud.Disable();
				WeaponViewHud.Disable();
				ActionButtons.Disable();
				ConstructionButtons.Disable();
				ModeButtons.Disable();
				GameTimeWidget.Disable();
				QuickSlotsPanel.gameObject.SetActive(false);
				OptionsButton.SetActive(false);
			}
			else if (screenModeName == "HUD_Inventory")
			{
				LifeStatsView.Enable();
				ScreenCenter.Disable();
				CarControlWidget.Disable();
				CraftViewHud.Disable();
				WeaponViewHud.Disable();
				ActionButtons.Disable();
				ConstructionButtons.Disable();
				ModeButtons.Disable();
				GameTimeWidget.Disable();
				QuickSlotsPanel.gameObject.SetActive(true);
				OptionsButton.SetActive(false);
				LockMovement = true;
			}
			else if (screenModeName == "HUD_Car")
			{
				LifeStatsView.Enable();
				ScreenCenter.Disable();
				CarControlWidget.Enable();
				CraftViewHud.Disable();
				WeaponViewHud.Disable();
				ActionButtons.Disable();
				ConstructionButtons.Disable();
				ModeButtons.Disable();
				GameTimeWidget.Enable();
				QuickSlotsPanel.gameObject.SetActive(false);
				OptionsButton.SetActive(true);
			}
			else if (screenModeName == "HUD_Construction")
			{
				LifeStatsView.Enable();
				ScreenCenter.Enable();
				CarControlWidget.Disable();
				CraftViewHud.Enable();
				WeaponViewHud.Disable();
				ActionButtons.Enable();
				ConstructionButtons.Enable();
				ConstructionButtons.EnablePlusMinusButton();
				ConstructionButtons.SetGridState(false);
				ModeButtons.Enable();
				GameTimeWidget.Enable();
				QuickSlotsPanel.gameObject.SetActive(true);
				OptionsButton.SetActive(true);
			}
			else if (screenModeName == "HUD_Weapon")
			{
				LifeStatsView.Enable();
				ScreenCenter.Enable();
				CarControlWidget.Disable();
				CraftViewHud.Enable();
				WeaponViewHud.Enable();
				ActionButtons.Enable();
				ConstructionButtons.Disable();
				ModeButtons.Enable();
				GameTimeWidget.Enable();
				QuickSlotsPanel.gameObject.SetActive(true);
				OptionsButton.SetActive(true);
			}
			else if (screenModeName == "HUD_Death")
			{
				LifeStatsView.Disable();
				ScreenCenter.Disable();
				CarControlWidget.Disable();
				CraftViewHud.Disable();
				WeaponViewHud.Disable();
				ActionButtons.Disable();
				ConstructionButtons.Disable();
				ModeButtons.Disable();
				GameTimeWidget.Disable();
				QuickSlotsPanel.gameObject.SetActive(false);
				OptionsButton.SetActive(false);
			}
			else if (screenModeName == "HUD_Groundplaced")
			{
				LifeStatsView.Enable();
				ScreenCenter.Enable();
				CarControlWidget.Disable();
				CraftViewHud.Enable();
				WeaponViewHud.Disable();
				ActionButtons.Enable();
				ConstructionButtons.Enable();
				ConstructionButtons.DisalbePlusMinusButton();
				ConstructionButtons.SetGridState(true);
				ModeButtons.Enable();
				GameTimeWidget.Enable();
				QuickSlotsPanel.gameObject.SetActive(true);
				OptionsButton.SetActive(true);
			}
		}

		public void OptionsButtonPressed(GameObject go)
		{
			// Opens the in-game options dialog by its registered name.
			GameManager.DisplayManager.ShowDialogView("IngameOptionsPanel");
		}
	}
}
