// The engine's part for the inventory jobs: the panel prefabs they open, the objects a scene would hold
// (a storage box, a carriable object, a garden bed), and the hit the stand-in's ray never finds.
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Farming;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.UI.GameUi.Craft;
using Assets.Scripts.UI.GameUi.Farming;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;

namespace Tests.InventoryJobs {
    using Level = Tests.Support.Level;

    /// <summary>The ground the player stands on: the stand-in has no collisions, so the gravity the movement
    /// controller adds every frame would sink the player; this holds it at the ground's height.</summary>
    class Ground : MonoBehaviour {
        public Transform Standing;
        public float Height;
        void LateUpdate() {
            var p = Standing.position;
            Standing.position = new Vector3(p.x, Height, p.z);
        }
    }

    static class InventoryScene {
        public static void StandOnGround(PlayerViewController player) {
            var ground = new GameObject("Ground").AddComponent<Ground>();
            ground.Standing = player.transform;
            ground.Height = player.transform.position.y;
        }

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

        /// <summary>The craft panel prefab's recipe view holds four ingredient icons and labels.</summary>
        public static void CompleteRecipeView(CraftRecipeView view) {
            view.ResourceIcons = new List<UISprite>();
            view.ResourceAmountLabels = new List<UILabel>();
            for (int i = 0; i < 4; i++) {
                var icon = new GameObject("Icon" + i);
                icon.transform.SetParent(view.transform, false);
                view.ResourceIcons.Add(icon.AddComponent<UISprite>());
                view.ResourceAmountLabels.Add(icon.AddComponent<UILabel>());
            }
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
