// The engine's part for the player tests: the dialog prefabs they open and the Player prefab's parts that
// tests/Support/Level.cs leaves unset (shake curve and camera, the head trigger water volumes report to).
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models;
using Assets.Scripts.UI.GameUi;
using Assets.Scripts.UI.GameUi.GameDialogs;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;

namespace Tests.Player {
    static class PlayerScene {
        public static void RegisterDialogs() {
            Support.Level.RegisterUi<UiDeadView>("AfterDeathDialog");
            Support.Level.RegisterUi<UiSleepView>("FellAsleepDialog");
            Support.Level.RegisterUi<UiIngameOptionsView>("IngameOptionsPanel");
        }

        public static void CompletePlayer(PlayerViewController player) {
            var shaking = player.PlayerCameraFxController.CameraShaking;
            shaking.ShakedCamera = player.PlayerCameraFxController.PlayerCamera;
            shaking.Curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 4f), new Keyframe(1f, 0f));
            if (player.GetComponentInChildren<PlayerHeadObject>() == null) {
                var head = new GameObject("Head");
                head.transform.SetParent(player.PlayerMovementController.CameraPivot, false);
                head.AddComponent<PlayerHeadObject>().Player = player;
            }
        }

        /// <summary>A stack put in the first quick slot (as a drag from the bag puts it), the bar redrawn.</summary>
        public static QuickSlotViewController PutInQuickSlot(PlayerViewController player, GamePlayScreenView hud, string item, int amount) {
            player.InventoryController.PlayerInventory.QuickSlots.Slots[0].PlacedItem = FactoryManager.ItemHolderFactory.GetItem(item, amount);
            hud.QuickSlotsPanel.Refresh();
            return hud.QuickSlotsPanel.QuickSlots[0];
        }

        public static PlayerHeadObject Head(PlayerViewController player) => player.GetComponentInChildren<PlayerHeadObject>();
    }
}
