/*
 * Drives crafting through the HUD craft panel, on a new game for each test. The constructor starts
 * the game and completes the recipe view. StartCraftFromPanel taps the craft button, the item's
 * category, the item's slot found by its localized name, and Start. Each test then checks what the
 * inventory paid, what CraftController.CurrentCraft holds, the panel labels and the items
 * delivered after a given number of frames. Workbench speed, cancelling, skipping with coins,
 * dropping what the bag cannot take, resources held in equipment and learning blueprints all go
 * through this same path.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.UI.GameUi;
using Assets.Scripts.UI.GameUi.Craft;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.InventoryJobs {
    using Level = Tests.Support.Level;

    /// <summary>Crafting and learning blueprints on a player in FarmIsland, through the craft panel's
    /// slots and buttons; then the branches a craft rests on.</summary>
    public class CraftJobTests : EngineTest {
        /// <summary>
        /// These fields are set by the constructor, and xUnit builds a new instance for each test,
        /// so no game state carries over between tests.
        /// </summary>
        readonly GameManager game;
        readonly PlayerViewController player;
        readonly GamePlayScreenView hud;

        /// <summary>
        /// Runs before each test, so every test begins from a new game with the player's starting
        /// inventory and a completed recipe view.
        /// </summary>
        public CraftJobTests() {
            game = Level.StartNewGame();
            player = Level.Player;
            hud = Level.Hud;
            InventoryScene.CompleteRecipeView(Description.RecipeView);
        }

        PlayerInventory Inv => player.InventoryController.PlayerInventory;
        CraftDescriptionView Description => hud.CraftPanel.CraftDescriptionView;
        string LogText => hud.ScreenCenter.InfoLog.TextLabel.text;
        static void Frames(int n) => EngineLoop.RunFrames(n);

        /// <summary>
        /// Passing true also returns craft slots that are inactive.
        /// </summary>
        CraftSlotController[] CraftSlots => hud.CraftPanel.Grid.GetComponentsInChildren<CraftSlotController>(true);

        /// <summary>Opens the craft panel from the HUD, taps the item's category and craft slot, then Start.</summary>
        void StartCraftFromPanel(string itemName) {
            UICamera.Click(hud.ModeButtons.CraftButton);
            var item = FactoryManager.ItemBasePool.GetItem(itemName);
            // Single throws unless exactly one category button matches the item's category; the
            // slot below is picked out the same way.
            UICamera.Click(hud.CraftPanel.CraftCategoryButtonsRoot.GetComponentsInChildren<CraftCategoryController>()
                .Single(b => b.Category == item.CraftCategory).gameObject);
            // Slot labels hold localized names, so the slot is matched by the localized item name
            // rather than by the item id.
            var label = Localization.Get(item.LocalizedName);
            UICamera.Click(CraftSlots.Single(s => s.NameLabel.text == label).gameObject);
            UICamera.Click(Description.StartCraftButton);
        }

        [Fact]
        public void StartFromTheCraftPanelPaysTheRecipeAndDeliversWhenTheTimeIsUp() {
            Inv.AddItem("wood", 5);
            StartCraftFromPanel("wood_plank");   // recipe: 2 wood, 2 s
            Assert.True(hud.CraftPanel.Root.activeSelf);
            // 5 wood less the recipe's 2 leaves 3, so the recipe is paid when the craft starts,
            // not when it ends.
            Assert.Equal(3, Inv.GetAmountResourceByName("wood"));
            Assert.Equal("wood_plank", player.CraftController.CurrentCraft.ItemName);
            // The start button now reads as cancel; in these tests label texts come back as
            // localization keys.
            Assert.Equal("ui-cancel_craft", Description.StartCraftLabel.text);
            UICamera.Click(hud.CraftPanel.CloseButton);
            UICamera.Click(hud.ModeButtons.CraftButton);   // reopened while the craft runs
            // Closing and reopening the panel keeps the cancel label, because the craft is still
            // running.
            Assert.Equal("ui-cancel_craft", Description.StartCraftLabel.text);
            Frames(1);
            Assert.True(hud.CraftViewHud.CraftProgressWidget.Root.activeSelf);

            // Together with the frame before, 63 frames cover the 2 s craft: the craft is cleared
            // and one plank is delivered.
            Frames(62);
            Assert.Null(player.CraftController.CurrentCraft);
            Assert.Equal(1, Inv.GetAmountResourceByName("wood_plank"));
            Frames(1);
            Assert.True(Description.PlusButton.activeSelf);   // ready for the next craft
            Assert.False(hud.CraftViewHud.CraftProgressWidget.Root.activeSelf);
        }

        [Fact]
        public void CraftWithoutResourcesOrWorkbenchSaysWhyAndStartsNothing() {
            StartCraftFromPanel("wood_plank");
            // With an empty bag, the log shows the not-enough-resources message and no craft
            // starts.
            Assert.Equal("ui-not_enough_resources_to_craft", LogText);
            Assert.Null(player.CraftController.CurrentCraft);

            Frames(20);   // the log's bounce ends
            Inv.AddItem("gunpowder", 1); Inv.AddItem("metal_fragment", 1);
            StartCraftFromPanel("ammo_colt");
            // The resources are now in the bag, but ammo_colt needs a workbench, so nothing is
            // paid and the gunpowder stays at 1.
            Assert.Equal("ui-need_workbench_to_craft", LogText);
            Assert.Null(player.CraftController.CurrentCraft);
            Assert.Equal(1, Inv.GetAmountResourceByName("gunpowder"));
        }

        [Fact]
        public void AtAWorkbenchACraftRunsThreeTimesFaster() {
            var bench = new GameObject("workbench");
            bench.transform.position = player.transform.position + Vector3.right;
            bench.AddComponent<WorkbenchController>().Init(game);
            Frames(35);   // the bench looks for the player after 1 s
            Assert.NotNull(player.CraftController.CurrentWorkbench);
            Assert.True(hud.CraftViewHud.WorkbenchMarker.activeSelf);

            Inv.AddItem("gunpowder", 1); Inv.AddItem("metal_fragment", 1);
            StartCraftFromPanel("ammo_colt");   // 3 s of craft time
            Assert.NotNull(player.CraftController.CurrentCraft);
            // At the bench the 3 s craft takes a third of that time, 1 s, which these 33 frames
            // cover; that is well short of the full 3 s.
            Frames(33);
            Assert.Equal(1, Inv.GetAmountResourceByName("ammo_colt"));
        }

        [Fact]
        public void CancelRefundsTheWholeRecipe() {
            Inv.AddItem("wood", 5);
            StartCraftFromPanel("wood_plank");
            Frames(30);
            UICamera.Click(Description.StartCraftButton);   // the same button cancels
            Assert.Null(player.CraftController.CurrentCraft);
            // All 5 wood come back, including the 2 paid at the start.
            Assert.Equal(5, Inv.GetAmountResourceByName("wood"));
            Assert.True(Description.PlusButton.activeSelf);
        }

        [Fact]
        public void SkipPaysCoinsAndFinishesAtOnceButNotWithoutCoins() {
            Inv.AddItem("wood", 4);
            // The money is set to zero so the first skip cannot be paid.
            game.GameMoney.WriteMoney(0, 0);
            StartCraftFromPanel("wood_plank");
            Frames(1);
            UICamera.Click(Description.SkipButton.gameObject);   // price: a quarter of 2 coins, rounded up
            Frames(1);
            // An unpaid skip leaves the craft running.
            Assert.NotNull(player.CraftController.CurrentCraft);

            game.GameMoney.WriteMoney(10, 0);
            UICamera.Click(Description.SkipButton.gameObject);
            Frames(1);
            // 10 coins less the skip price of 1 leaves 9, and the craft finishes at once with its
            // plank.
            Assert.Equal(9, game.GameMoney.GetMoneyAmount());
            Assert.Null(player.CraftController.CurrentCraft);
            Assert.Equal(1, Inv.GetAmountResourceByName("wood_plank"));
        }

        [Fact]
        public void WhatAFullBagCannotTakeIsDroppedAtTheCarryPoint() {
            // Every bag slot holds a knife, and the recipe's 2 wood sit in quick slot 0 so the
            // craft can still be paid.
            foreach (var slot in Inv.BagInventory.Slots) slot.PlacedItem = FactoryManager.ItemHolderFactory.GetItem("knife", 1);
            Inv.QuickSlots.Slots[0].PlacedItem = FactoryManager.ItemHolderFactory.GetItem("wood", 2);
            StartCraftFromPanel("wood_plank");
            Frames(64);
            // Single expects exactly one WorldItem in the scene: the plank, lying at the carry
            // point.
            var planks = Object.FindObjectsOfType<WorldItem>().Single();
            Assert.Equal("wood_plank", planks.ItemType);
            Assert.Equal(player.WorldInteractionController.CarryObjectPoint.transform.position, planks.transform.position);
        }

        [Fact]
        public void ResourcesCountedInEquipmentArePaidFromEquipment() {
            Inv.AddItem("cloth", 4);
            // 4 cloth in the bag and 2 in equipment make the 6 the recipe needs. After paying, no
            // cloth is counted anywhere, so the 2 in equipment were taken.
            Inv.EquipmentInventory.Slots[0].PlacedItem = FactoryManager.ItemHolderFactory.GetItem("cloth", 2);   // as a save may restore it
            StartCraftFromPanel("cloth_shirt");   // recipe: 6 cloth
            Assert.NotNull(player.CraftController.CurrentCraft);
            Assert.Equal(0, Inv.GetAmountResourceByName("cloth"));
        }

        [Fact]
        public void ABlueprintTappedInAQuickSlotAddsItsCraftSlotOnce() {
            Inv.QuickSlots.Slots[0].PlacedItem = FactoryManager.ItemHolderFactory.GetItem("blueprint_rifle", 1);
            Inv.QuickSlots.Slots[1].PlacedItem = FactoryManager.ItemHolderFactory.GetItem("blueprint_rifle", 1);
            int slots = CraftSlots.Length;
            // Tapping the blueprint adds a rifle craft slot, empties the quick slot and records
            // rifle among the serialized learned blueprints.
            UICamera.Click(hud.QuickSlotsPanel.QuickSlots[0].gameObject);
            Assert.Equal(slots + 1, CraftSlots.Length);
            Assert.Contains(CraftSlots, s => s.NameLabel.text == "item-rifle");
            Assert.Null(Inv.QuickSlots.Slots[0].PlacedItem);
            Assert.Contains("rifle", player.DataSerializationController.GetModel().LearnedBlueprints.Items.Select(i => i.ItemName));

            UICamera.Click(hud.QuickSlotsPanel.QuickSlots[1].gameObject);   // already learned: kept
            Assert.Equal(slots + 1, CraftSlots.Length);
            // The second blueprint is not used up: its slot still holds 1, and no craft slot is
            // added.
            Assert.Equal(1, Inv.QuickSlots.Slots[1].PlacedItem.Amount);
        }
    }
}
