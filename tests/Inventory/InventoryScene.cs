// The engine's part for the inventory jobs: the panel prefabs they open, the objects a scene would hold
// (a storage box, a carriable object, a garden bed), and the hit the stand-in's ray never finds.
using System.Reflection;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Farming;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.UI.GameUi.Farming;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;

namespace Tests.InventoryJobs {
    using Level = Tests.Support.Level;

    static class InventoryScene {
        public static void RegisterPanels() {
            Level.RegisterUi<InventorySlotsPanel>("InventoryBoxPanel");
            Level.RegisterUi<MoveToInventoryPanel>("MoveToInventoryPanel");
            Level.RegisterUi<GardenBedPanel>("GardenBedPanel");
        }

        /// <summary>A storage box as its prefab holds it (collider, box component), initialized as the level does.</summary>
        public static InventoryBox Box(GameManager game, int slots) {
            var go = new GameObject("wooden_box");
            go.AddComponent<BoxCollider>();
            var box = go.AddComponent<InventoryBox>();
            box.MaxSlots = slots;
            box.StrengthPoints = 100;
            box.Init(game);
            return box;
        }

        /// <summary>A carriable object: collider, rigidbody, a mesh child, SimpleMoveable.</summary>
        public static SimpleMoveable Moveable(GameManager game, Vector3 position) {
            var go = new GameObject("crate");
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            go.AddComponent<Rigidbody>();
            var mesh = new GameObject("Mesh");
            mesh.transform.SetParent(go.transform, false);
            mesh.AddComponent<MeshRenderer>();
            var moveable = go.AddComponent<SimpleMoveable>();
            moveable.Init(game);
            return moveable;
        }

        public static GardenBedController GardenBed(GameManager game) {
            var bed = new GameObject("garden_bed").AddComponent<GardenBedController>();
            bed.Init(game);
            return bed;
        }

        /// <summary>The in-hand model a quick-slot item is shown with (its `in_hand_prefab`).</summary>
        public static void RegisterInHand(string name) {
            var go = new GameObject(name);
            go.SetActive(false);
            Level.Register(name, go);
        }

        /// <summary>What PlayerWorldInteractionController does with the object the centre ray hits (the
        /// stand-in's Physics.Raycast finds nothing, so the hit is handed over here).</summary>
        public static bool RayHits(PlayerWorldInteractionController interaction, string hitPath, GameObject hit) =>
            (bool)typeof(PlayerWorldInteractionController).GetMethod(hitPath, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(interaction, new object[] { hit });

        /// <summary>OnLongTap's branch for a moveable the centre ray hits (PlayerWorldInteractionController.cs:416-424).</summary>
        public static void LongTapHits(PlayerViewController player, SimpleMoveable moveable) {
            if (!moveable.Grab(player)) return;
            typeof(PlayerWorldInteractionController).GetField("_currentMoveableObj", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(player.WorldInteractionController, moveable);
            player.PlayerEquipmentController.GrabItem(moveable.gameObject);
        }
    }
}
