// The engine's part for the inventory tests: the panel prefabs they open and the objects a scene would hold
// (a storage box, a carriable object, a garden bed).
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Farming;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.UI.GameUi.Craft;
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
        public static InventoryBox Box(GameManager game, int slots, Vector3 position) {
            var go = new GameObject("wooden_box");
            go.transform.position = position;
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

        public static GardenBedController GardenBed(GameManager game, Vector3 position) {
            var go = new GameObject("garden_bed");
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            var bed = go.AddComponent<GardenBedController>();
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
    }
}
