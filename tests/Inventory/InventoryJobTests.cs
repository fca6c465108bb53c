/*
 * Plays the inventory through the game's own input paths. These are Use-button presses sent as
 * OnPress messages, UICamera clicks and drops on slot views, and direct inventory calls. Each test
 * runs on a new game, and its constructor registers the inventory panels before starting it. Tests
 * set slots directly, act, and then check slot contents, world objects, the carried object, the
 * hands' item controller and HUD labels. Each drop takes the target view first and the dragged
 * view second. Bag slots 0 to 3 start with a knife, an antidote stack, water bottles and canned
 * fish, as the tests read them.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.PlayerItems.ItemControllers;
using Assets.Scripts.UI.GameUi;
using Assets.Scripts.UI.GameUi.Farming;
using Assets.Scripts.UI.GameUi.GameInventory;
using Tests.Combat;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.InventoryJobs {
    using Level = Tests.Support.Level;

    /// <summary>The inventory of a player in FarmIsland started through the game's own code: use and pick up,
    /// grab and place, the nearby item, the inventory panel, quick slots, dropping; then the rules and
    /// mends they rest on.</summary>
    public class InventoryJobTests : EngineTest {
        /// <summary>
        /// These fields are filled by the constructor, and each test instance gets its own new
        /// game.
        /// </summary>
        readonly GameManager game;
        readonly PlayerViewController player;
        readonly PlayerWorldInteractionController interaction;
        readonly GamePlayScreenView hud;

        public InventoryJobTests() {
            // Panels are registered first; then the game is started and the player, its
            // interaction controller and the HUD are captured.
            InventoryScene.RegisterPanels();
            game = Level.StartNewGame();
            player = Level.Player;
            interaction = player.WorldInteractionController;
            hud = Level.Hud;
        }

        /// <summary>
        /// The inventory is read through the player each time rather than cached.
        /// </summary>
        PlayerInventory Inv => player.InventoryController.PlayerInventory;
        static ItemHolder Holder(string name, int amount) => FactoryManager.ItemHolderFactory.GetItem(name, amount);
        static void Frames(int n) => EngineLoop.RunFrames(n);

        /// <summary>A tap on the HUD's Use button: pressed for a few frames, then released.</summary>
        void TapUse() {
            // Three pressed frames stay under the long-tap time, so the release counts as a tap;
            // the extra frame after it lets the release be handled.
            hud.ActionButtons.UseButton.gameObject.SendMessage("OnPress", true);
            Frames(3);
            hud.ActionButtons.UseButton.gameObject.SendMessage("OnPress", false);
            Frames(1);
        }

        /// <summary>The Use button held over a second: OnLongTap.</summary>
        void HoldUse() {
            hud.ActionButtons.UseButton.gameObject.SendMessage("OnPress", true);
            // 35 pressed frames pass the one-second hold, so the release counts as a long tap.
            Frames(35);
            hud.ActionButtons.UseButton.gameObject.SendMessage("OnPress", false);
            Frames(1);
        }

        WorldItem DropInWorld(string name, int amount, Vector3 position) {
            game.LevelManager.WorldObjectsCreator.CreateWorldItem(Holder(name, amount), position, Vector3.zero);
            // Finds the new item by its type; Single throws if two world items of that type exist,
            // so a test drops at most one item of each type.
            return Object.FindObjectsOfType<WorldItem>().Single(w => w.ItemType == name);
        }

        /// <summary>
        /// Slot views map one to one onto the bag's slots, by the same index.
        /// </summary>
        InventorySlotViewController BagView(int i) => hud.PlayerPanel.BagInventorySlotsPanel.InventorySlotViewControllers[i];

        void OpenInventory() {
            UICamera.Click(hud.ModeButtons.InventoryButton);
            // One frame lets the panel show after the click.
            Frames(1);
        }

        void FillWithKnives(Inventory inventory) {
            // Fills every slot with a new one-knife holder, overwriting whatever the slot held.
            foreach (var slot in inventory.Slots) slot.PlacedItem = Holder("knife", 1);
        }

        // ---- use / pick up ----

        /// <summary>Use, pick-up and mining as a player meets them: a box in front opened with the Use button, an item
        /// before it picked up, then a stone in front mined with the axe through the attack button.</summary>
        [Fact]
        public void UseOpensTheBoxInFrontPicksUpAnItemAndTheAxeMinesAStone() {
            TapUse();   // nothing in front: the tap ends without effect
            Assert.False(hud.PlayerPanel.Root.activeSelf);

            // A box with 6 slots stands 2 units ahead, and Use opens the player panel with a box
            // panel of 6 slot views.
            InventoryScene.Box(game, 6, CombatWorld.InFront(2f));
            TapUse();
            Assert.True(hud.PlayerPanel.Root.activeSelf);
            var boxPanel = hud.PlayerPanel.RootForChildPanels.GetComponentInChildren<InventorySlotsPanel>();
            Assert.Equal(6, boxPanel.InventorySlotViewControllers.Count);
            UICamera.Click(hud.PlayerPanel.CloseButton);

            var stone = DropInWorld("stone", 7, CombatWorld.InFront(1f));
            TapUse();
            // The pickup moves all 7 stones into the bag and destroys the world item, which
            // Unity's null comparison then shows.
            Assert.Equal(7, Inv.BagInventory.GetAmountResourceByName("stone"));
            Assert.True(stone == null);

            // The axe prefab is registered, placed in quick slot 0 and taken in hand by tapping
            // that slot; then a stone producer is set 1 unit ahead.
            InventoryScene.RegisterInHand("axe_in_hand");
            Inv.QuickSlots.Slots[0].PlacedItem = Holder("axe", 1);
            UICamera.Click(hud.QuickSlotsPanel.QuickSlots[0].gameObject);
            CombatWorld.Stone(game, CombatWorld.InFront(1f));
            UICamera.Click(hud.ActionButtons.AttackButton);
            Frames(14);   // the swing lands at 0.4 s
            // Any stone beyond the 7 picked up must have come from the axe hit.
            Assert.True(Inv.GetAmountResourceByName("stone") > 7);
        }

        [Fact]
        public void PickUpWithFullInventoryLeavesItemInWorld() {
            FillWithKnives(Inv.BagInventory);
            FillWithKnives(Inv.QuickSlots);
            var axe = DropInWorld("axe", 1, CombatWorld.InFront(2f));
            TapUse();
            // With the bag and quick slots all holding knives, the axe stays in the world and
            // nothing is added to the inventory.
            Assert.True(axe != null);
            Assert.Equal(0, Inv.GetAmountResourceByName("axe"));
        }

        [Fact]
        public void StackablePickupMergesIntoStackOnlyWhenWholeAmountFits() {
            Inv.BagInventory.Slots[10].PlacedItem = Holder("stone", 45);
            // 45 plus 5 makes 50, which fits the slot whole, so the stack merges.
            Assert.True(Inv.AddItem(Holder("stone", 5)));
            Assert.Equal(50, Inv.BagInventory.Slots[10].PlacedItem.Amount);
            // 50 plus 3 would pass 50, so slot 10 is not topped up at all; all 3 stones start a
            // new stack in slot 5, the first empty slot.
            Assert.True(Inv.AddItem(Holder("stone", 3)));
            Assert.Equal(3, Inv.BagInventory.Slots[5].PlacedItem.Amount);   // a new stack in the first empty slot

            FillWithKnives(Inv.BagInventory);
            // The knives overwrite every bag slot, the stones included, so the next add falls
            // through to quick slot 0.
            Assert.True(Inv.AddItem(Holder("stone", 2)));                    // bag full: quick slots take it
            Assert.Equal(2, Inv.QuickSlots.Slots[0].PlacedItem.Amount);
        }

        // ---- grab and place ----

        [Fact]
        public void LongTapGrabsAMoveableAndUseTapPlacesIt() {
            var crate = InventoryScene.Moveable(game, CombatWorld.InFront(2f));
            // A long Use press on the crate parents it to the carry point, makes its rigidbody
            // kinematic and disables its collider. It also puts a GrabItemController in the hands
            // and switches the HUD to ground placement mode.
            HoldUse();
            Assert.Same(interaction.CarryObjectPoint.transform, crate.transform.parent);
            Assert.True(crate.GetComponent<Rigidbody>().isKinematic);
            Assert.False(crate.GetComponent<Collider>().enabled);
            Assert.IsType<GrabItemController>(player.PlayerEquipmentController.GetCurrentItemController());
            Assert.Equal("HUD_Groundplaced", hud.ScreenMode);

            TapUse();
            // The Use tap releases the crate: it has no parent, its physics and collider are back,
            // the placement selector is removed and the hands are empty.
            Assert.Null(crate.transform.parent);
            Assert.False(crate.GetComponent<Rigidbody>().isKinematic);
            Assert.True(crate.GetComponent<Collider>().enabled);
            Assert.Null(crate.GetComponent<Assets.Scripts.Controllers.GroundPlacementRuntimePlaceSelector>());
            Assert.IsType<EmptyItemController>(player.PlayerEquipmentController.GetCurrentItemController());

            // The crate is moved back in front of the player so the next long press can reach it.
            crate.transform.position = CombatWorld.InFront(2f);
            HoldUse();
            Assert.Same(interaction.CarryObjectPoint.transform, crate.transform.parent);
            HoldUse();   // a long press ends the carry as the Use tap does
            Assert.Null(crate.transform.parent);
            Assert.True(crate.GetComponent<Collider>().enabled);
            Assert.Null(crate.GetComponent<Assets.Scripts.Controllers.GroundPlacementRuntimePlaceSelector>());
            Assert.IsType<EmptyItemController>(player.PlayerEquipmentController.GetCurrentItemController());
        }

        [Fact]
        public void QuickSlotTapWhileCarryingKeepsTheCarriedObjectAndLongPressPlacesIt() {
            InventoryScene.RegisterInHand("knife_in_hand");
            Inv.QuickSlots.Slots[0].PlacedItem = Holder("knife", 1);
            var crate = InventoryScene.Moveable(game, CombatWorld.InFront(2f));
            HoldUse();
            Assert.Same(interaction.CarryObjectPoint.transform, crate.transform.parent);
            // Tapping the knife slot while carrying switches the hands to the knife, while the
            // crate stays with its collider on and no selector.
            UICamera.Click(hud.QuickSlotsPanel.QuickSlots[0].gameObject);
            Frames(1);
            Assert.IsType<MeleeItemController>(player.PlayerEquipmentController.GetCurrentItemController());
            Assert.True(crate != null);   // was destroyed as the hands' weapon
            Assert.True(crate.GetComponent<Collider>().enabled);
            Assert.Null(crate.GetComponent<Assets.Scripts.Controllers.GroundPlacementRuntimePlaceSelector>());

            HoldUse();   // OnLongTap places what is carried
            Assert.Null(crate.transform.parent);
            // The placed crate has its physics back.
            Assert.False(crate.GetComponent<Rigidbody>().isKinematic);
        }

        // ---- nearby item ----

        [Fact]
        public void NearbyItemShowsGetButtonWhichPicksItUp() {
            // The stone lies (1, 0, 1) from the player, about 1.4 units away.
            var stone = DropInWorld("stone", 4, player.transform.position + new Vector3(1f, 0f, 1f));
            Frames(62);   // a world item measures its distance every 60 fixed steps
            // The item is now set as NearWorldItem, and the HUD shows the get button.
            Assert.Same(stone, interaction.NearWorldItem);
            Assert.True(hud.ActionButtons.GetItemFromGroundButton.activeSelf);

            // The get button picks up all 4 stones and clears both the near item and the button.
            UICamera.Click(hud.ActionButtons.GetItemFromGroundButton);
            Frames(1);
            Assert.Equal(4, Inv.GetAmountResourceByName("stone"));
            Assert.True(stone == null);
            Assert.Null(interaction.NearWorldItem);
            Assert.False(hud.ActionButtons.GetItemFromGroundButton.activeSelf);
        }

        [Fact]
        public void ItemNearWorldOriginIsNotNearAPlayerSeatedFarFromIt() {
            var seat = new GameObject("PlayerPlaceInCar");   // as EnterCar parents the player to a car's seat
            seat.transform.position = new Vector3(500f, player.transform.position.y, 500f);
            player.transform.parent = seat.transform;
            // Local zero puts the player at the seat's world position, about 707 units from a
            // stone near the origin. Measured by local position, the stone would be only about 1.4
            // units away, so this test expects the world position to be used and no near item to
            // be found.
            player.transform.localPosition = Vector3.zero;
            DropInWorld("stone", 4, new Vector3(1f, 0f, 1f));
            Frames(62);
            Assert.Null(interaction.NearWorldItem);
        }

        // ---- inventory panel and drag-drop ----

        [Fact]
        public void InventoryPanelMovesMergesSwapsAndWears() {
            OpenInventory();
            Assert.True(hud.PlayerPanel.Root.activeSelf);
            Assert.Equal("HUD_Inventory", hud.ScreenMode);
            var bag = Inv.BagInventory;
            // Bag slot 1 starts with the antidote stack used below.
            var antidote = bag.Slots[1].PlacedItem;

            UICamera.Drop(BagView(10).gameObject, BagView(1).gameObject);   // move into an empty slot
            Assert.Same(antidote, bag.Slots[10].PlacedItem);
            Assert.Null(bag.Slots[1].PlacedItem);

            bag.CreateItem(antidote.Item, 2);                                 // a second stack lands in slot 1
            UICamera.Drop(BagView(10).gameObject, BagView(1).gameObject);   // merge
            // The merged stack counts 5, its starting 3 plus the 2 created; slot 1 empties and the
            // label redraws.
            Assert.Equal(5, antidote.Amount);
            Assert.Null(bag.Slots[1].PlacedItem);
            Assert.Equal("5", BagView(10).ItemAmountLabel.text);

            bag.Slots[11].PlacedItem = Holder("stone", 45); bag.Slots[12].PlacedItem = Holder("stone", 40);
            UICamera.Drop(BagView(11).gameObject, BagView(12).gameObject);   // 85 passes max_in_slot 50: swapped
            Assert.Equal(new[] { 40, 45 }, new[] { bag.Slots[11].PlacedItem.Amount, bag.Slots[12].PlacedItem.Amount });
            Inv.QuickSlots.Slots[4].PlacedItem = Holder("stone", 50); bag.Slots[12].PlacedItem = Holder("stone", 1);
            UICamera.Drop(hud.QuickSlotsPanel.QuickSlots[4].gameObject, BagView(12).gameObject);   // one more than fits: swapped
            Assert.Equal(new[] { 1, 50 }, new[] { Inv.QuickSlots.Slots[4].PlacedItem.Amount, bag.Slots[12].PlacedItem.Amount });

            var knife = bag.Slots[0].PlacedItem; var water = bag.Slots[2].PlacedItem;
            // Two different items swap slots.
            UICamera.Drop(BagView(0).gameObject, BagView(2).gameObject);    // swap
            Assert.Same(water, bag.Slots[0].PlacedItem);
            Assert.Same(knife, bag.Slots[2].PlacedItem);

            var shirt = Holder("cloth_shirt", 1);
            bag.Slots[1].PlacedItem = shirt;
            var equipment = hud.PlayerPanel.EquipmentPanel;
            UICamera.Drop(equipment.HatSlotView.gameObject, BagView(1).gameObject);   // the wrong wear point refuses
            Assert.Null(Inv.EquipmentInventory.Slots[0].PlacedItem);
            UICamera.Drop(equipment.VestSlotView.gameObject, BagView(1).gameObject);  // wear
            // The shirt lands in equipment slot 1, the vest slot, after equipment slot 0 stayed
            // empty on the hat drop.
            Assert.Same(shirt, Inv.EquipmentInventory.Slots[1].PlacedItem);
            Assert.Null(bag.Slots[1].PlacedItem);
            Assert.True(equipment.VestSlotView.ItemIcon.enabled);
        }

        [Fact]
        public void StackDroppedOnAnotherInventoryIsSplitByTheAmountPanel() {
            OpenInventory();
            var water = Inv.BagInventory.Slots[2].PlacedItem;   // 5 water bottles
            var quickSlot = hud.QuickSlotsPanel.QuickSlots[0];
            // Dropping a stack into another inventory opens the amount panel rather than moving
            // the stack at once.
            UICamera.Drop(quickSlot.gameObject, BagView(2).gameObject);
            var amountPanel = Object.FindObjectOfType<MoveToInventoryPanel>();
            Assert.NotNull(amountPanel);

            // Half of 5 shows as 3; OK moves 3 bottles to the quick slot and leaves 2 in the bag.
            amountPanel.ScrollBar.value = 0.5f;
            Frames(1);
            Assert.Equal("3 / 5", amountPanel.AmountLabel.text);
            UICamera.Click(amountPanel.OkButton);
            Assert.Equal(3, Inv.QuickSlots.Slots[0].PlacedItem.Amount);
            Assert.Equal(2, water.Amount);
            Assert.Equal("3", quickSlot.ItemAmountLabel.text);
        }

        [Fact]
        public void WornClothingDraggedOntoABagItemStaysWornAndTheBagItemStays() {
            var shirt = Holder("cloth_shirt", 1);
            Inv.EquipmentInventory.Slots[1].PlacedItem = shirt;
            OpenInventory();
            var knife = Inv.BagInventory.Slots[0].PlacedItem;
            // The vest is dragged onto the knife's slot: neither item moves, and the shirt stays
            // worn.
            UICamera.Drop(BagView(0).gameObject, hud.PlayerPanel.EquipmentPanel.VestSlotView.gameObject);
            Assert.Same(shirt, Inv.EquipmentInventory.Slots[1].PlacedItem);
            Assert.Same(knife, Inv.BagInventory.Slots[0].PlacedItem);

            UICamera.Drop(BagView(10).gameObject, hud.PlayerPanel.EquipmentPanel.VestSlotView.gameObject);   // into an empty slot: taken off
            Assert.Same(shirt, Inv.BagInventory.Slots[10].PlacedItem);
            Assert.Null(Inv.EquipmentInventory.Slots[1].PlacedItem);
        }

        [Fact]
        public void WornPairMovedWholeThroughTheAmountPanelOntoABagItemStaysWorn() {
            var shirts = Holder("cloth_shirt", 2);   // a non-stackable holder of 2, as a dropped pair is picked up
            Inv.EquipmentInventory.Slots[1].PlacedItem = shirts;
            OpenInventory();
            var knife = Inv.BagInventory.Slots[0].PlacedItem;
            UICamera.Drop(BagView(0).gameObject, hud.PlayerPanel.EquipmentPanel.VestSlotView.gameObject);
            var amountPanel = Object.FindObjectOfType<MoveToInventoryPanel>();
            // The full amount is chosen, and the pair still stays worn, with the knife in its
            // slot.
            amountPanel.ScrollBar.value = 1f;
            UICamera.Click(amountPanel.OkButton);
            Assert.Same(shirts, Inv.EquipmentInventory.Slots[1].PlacedItem);
            Assert.Same(knife, Inv.BagInventory.Slots[0].PlacedItem);
        }

        [Fact]
        public void CraftFinishingWhileTheInventoryIsOpenRedrawsTheTopUpStack() {
            Inv.BagInventory.Slots[5].PlacedItem = Holder("wood_plank", 2);
            Inv.AddItem("wood", 2);
            OpenInventory();
            Assert.Equal("2", BagView(5).ItemAmountLabel.text);
            // The craft is started directly, without the panel, and its plank is added to the 2
            // already in slot 5.
            player.CraftController.StartNewCraft(FactoryManager.ItemBasePool.GetItem("wood_plank"), 1);
            Frames(70);   // craft_time 2 s
            Assert.Equal(3, Inv.BagInventory.Slots[5].PlacedItem.Amount);
            // The open panel's label shows 3, redrawn when the craft delivers.
            Assert.Equal("3", BagView(5).ItemAmountLabel.text);
        }

        [Fact]
        public void ASecondChildPanelReplacesTheGardenBedPanel() {
            InventoryScene.GardenBed(game, CombatWorld.InFront(2f));
            TapUse();
            var bedPanel = hud.PlayerPanel.RootForChildPanels.GetComponentInChildren<GardenBedPanel>();
            Assert.NotNull(bedPanel);
            InventoryScene.Box(game, 4, CombatWorld.InFront(1f));   // before the bed
            TapUse();
            // The box panel takes the bed panel's place: the bed panel is destroyed and only one
            // slots panel remains.
            Assert.True(bedPanel == null);
            Assert.Single(hud.PlayerPanel.RootForChildPanels.GetComponentsInChildren<InventorySlotsPanel>());
        }

        // ---- quick slots and hands ----

        [Fact]
        public void QuickSlotTapTakesAKnifeInHandAndDrinksWater() {
            InventoryScene.RegisterInHand("knife_in_hand");
            var knife = Holder("knife", 1);
            Inv.QuickSlots.Slots[0].PlacedItem = knife;
            Inv.QuickSlots.Slots[1].PlacedItem = Holder("water_bottle", 2);
            var slots = hud.QuickSlotsPanel.QuickSlots;

            // The knife tap puts a MeleeItemController holding that knife in the hands, marks slot
            // 0 as active and shows the melee hands.
            UICamera.Click(slots[0].gameObject);
            Frames(1);
            var hands = player.PlayerEquipmentController.GetCurrentItemController();
            Assert.IsType<MeleeItemController>(hands);
            Assert.Same(knife, hands.SelectedItem);
            Assert.Same(slots[0], hud.QuickSlotsPanel.ActiveSlotView);
            Assert.True(player.PlayerEquipmentController.MeleeHands.gameObject.activeSelf);

            float thirst = player.PlayerStatsController.Thirst.CurrentValue;
            // Tapping the water slot drinks one bottle, 2 down to 1, raises thirst's value and
            // adds an empty bottle, without changing what is in hand.
            UICamera.Click(slots[1].gameObject);
            Assert.Equal(1, Inv.QuickSlots.Slots[1].PlacedItem.Amount);
            Assert.True(player.PlayerStatsController.Thirst.CurrentValue > thirst);
            Assert.Equal(1, Inv.GetAmountResourceByName("empty_bottle"));
            Assert.Same(knife, player.PlayerEquipmentController.GetCurrentItemController().SelectedItem);   // still in hand
        }

        // ---- drop to the world ----

        [Fact]
        public void SlotDroppedOnTheDropPlaceLiesAtTheCarryPoint() {
            OpenInventory();
            var dropPlace = hud.PlayerPanel.EquipmentPanel.DropPlace;
            UICamera.Drop(dropPlace.gameObject, BagView(3).gameObject);   // 4 canned fish
            // The whole stack of 4 leaves the bag as one world item lying at the carry point.
            Assert.Null(Inv.BagInventory.Slots[3].PlacedItem);
            var fish = Object.FindObjectsOfType<WorldItem>().Single();
            Assert.Equal("canned_food_fish", fish.ItemType);
            Assert.Equal(4, fish.ItemHolder.Amount);
            Assert.Equal(interaction.CarryObjectPoint.transform.position, fish.transform.position);
        }
    }
}
