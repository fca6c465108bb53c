// The building area's prefabs, built in code as the prefabs hold them (the engine's part), and the
// calls the construction controller makes to put a foundation down.
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Interactive.Electricity.ControlUnit;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MapConstructions;
using Assets.Scripts.Models.MultiplayerWorld;
using UnityEngine;

namespace Tests.Building {
    static class BuildingPrefabs {
        /// <summary>Registers the construction, device and placed-object prefabs; clears the process-wide world pools.</summary>
        public static void Register() {
            // The pools are static and shared by the whole process; resetting them makes ids start
            // from 0 in every test.
            WorldObjectsPool.InteractiveObjectsPool = null;
            WorldObjectsPool.FreeInteractiveObjId = 0;
            WorldObjectsPool.WorldItemsPool = null;
            WorldObjectsPool.FreeId = 0;
            // The foundation gets 6 placers for custom parts; a wall gets none.
            Support.Level.Register("wood_foundation", Foundation("wood_foundation", 6));
            Support.Level.Register("wood_wall", Foundation("wood_wall", 0));
            Support.Level.Register("control_unit", Device<ElectricalControlUnitInteractive>("control_unit", (go, c) => c.EcuMeshRenderer = Mesh(go)));
            Support.Level.Register("electric_switch", Device<ElectricSwitchInteractive>("electric_switch", (go, c) => {
                c.SwitchRenderer = Mesh(go);
                c.ConnectedConsumers = new List<ElectricConsumer>();
            }));
            Support.Level.Register("lamp", Device<ElectricConsumer>("lamp", (go, c) => {
                c.LampController = Child(go, "Lamp").AddComponent<LampController>();
                c.LampController.LightObject = Child(c.LampController.gameObject, "Light").AddComponent<Light>();
            }));
            Support.Level.Register("gas_generator", Device<GasGeneratorInteractive>("gas_generator", (go, c) => c.SmokeParticles = Child(go, "Smoke").AddComponent<ParticleSystem>()));
            Support.Level.Register("fuel_tank", Device<FuelTankInteractive>("fuel_tank", (go, c) => { }));
            Support.Level.Register("wooden_box", Box("wooden_box"));
            var airdrop = Box("airdrop_box");
            // The airdrop box reuses the Rigidbody added by Box for its fall, with a parachute
            // child.
            var falling = airdrop.AddComponent<AirdropBoxController>();
            falling.ParachuteObj = Child(airdrop, "Parachute");
            falling.RigBody = airdrop.GetComponent<Rigidbody>();
            Support.Level.Register("airdrop_box", airdrop);
            var campfire = Inactive("campfire");
            campfire.AddComponent<Rigidbody>();
            var fire = campfire.AddComponent<CampFireInteractive>();
            fire.SmokeParticles = Child(campfire, "Smoke").AddComponent<ParticleSystem>();
            fire.LightGameObject = Child(campfire, "Light");
            fire.AudioSource = campfire.AddComponent<AudioSource>();
            fire.StrengthPoints = 100;
            Support.Level.Register("campfire", campfire);
            var shelter = Inactive("shelter");
            var building = shelter.AddComponent<Assets.Scripts.Controllers.World.BaseBuildings.BaseBuilding>();
            building.TemplateRoot = Child(shelter, "Template");
            building.ConstructionRoot = Child(shelter, "Construction");
            building.BuildingRoot = Child(shelter, "Building");
            Support.Level.Register("shelter", shelter);
        }

        static GameObject Box(string name) {
            // An inventory box with 12 slots and 100 strength that sets itself up.
            var box = Inactive(name);
            box.AddComponent<BoxCollider>();
            box.AddComponent<Rigidbody>();
            var inventoryBox = box.AddComponent<InventoryBox>();
            inventoryBox.MaxSlots = 12;
            inventoryBox.StrengthPoints = 100;
            inventoryBox.SelfInit = true;
            return box;
        }

        /// <summary>A construction piece: ConstructionObject with custom part placers (each with its box collider).</summary>
        static GameObject Foundation(string name, int customPlacers) {
            var go = Inactive(name);
            var construction = go.AddComponent<ConstructionObject>();
            for (var i = 0; i < customPlacers; i++) {
                var placer = Child(go, "CustomPlacer" + i);
                placer.AddComponent<BoxCollider>();
                var p = placer.AddComponent<ConstructionCustomPartPlacer>();
                p.MainObject = construction;
                p.ConnectableCustomObjects = new List<ConstructionCustomType>();
            }
            return go;
        }

        /// <summary>A custom part: ConstructionCustomObject and the device script on one object.</summary>
        static GameObject Device<T>(string name, System.Action<GameObject, T> fill) where T : Component {
            // Collider, ConstructionCustomObject and device script sit on one object, so
            // GetComponent<T> on the placed part finds the device.
            var go = Inactive(name);
            go.AddComponent<BoxCollider>();
            go.AddComponent<ConstructionCustomObject>();
            fill(go, go.AddComponent<T>());
            return go;
        }

        /// <summary>What ConstructionItemController.AttackClicked does for a foundation on terrain.</summary>
        public static ConstructionObject PlaceFoundation(GameManager game, Vector3 position) {
            var manager = game.LevelManager.ConstructionManager;
            var item = (ItemConstruction)FactoryManager.ItemBasePool.GetItem("wood_foundation");
            // The instance goes under the constructions root at the given position, with unit
            // scale and no rotation.
            var go = GameResourcesManager.InstantiateFromReferenceGlobal(item.Prefab, manager.GetConstructionsRoot(), position, Vector3.one, Quaternion.identity);
            var construction = go.GetComponent<ConstructionObject>();
            construction.Init(manager, item, string.Empty);
            // Init runs before PlaceObject, so the manager gets a construction that already knows
            // its item.
            manager.PlaceObject(construction);
            return construction;
        }

        /// <summary>What ConstructionItemController.AttackClicked does for a custom part on a placer; returns the device script.</summary>
        public static T PlaceDevice<T>(ConstructionObject foundation, string itemName) where T : Component {
            // Fills the first free placer (null value) in enumeration order. It returns straight
            // after placing; with every placer taken it returns null.
            foreach (var pair in foundation.CustomPlacedObjects)
                if (pair.Value == null) {
                    foundation.PlaceCustomObject((ItemConstructionCustom)FactoryManager.ItemBasePool.GetItem(itemName), pair.Key);
                    return foundation.CustomPlacedObjects[pair.Key].GetComponent<T>();
                }
            return null;
        }

        public static ItemBase Item(string name) => FactoryManager.ItemBasePool.GetItem(name);

        static MeshRenderer Mesh(GameObject parent) {
            var renderer = Child(parent, "Mesh").AddComponent<MeshRenderer>();
            // sharedMaterial is set, so no per-renderer copy is made.
            renderer.sharedMaterial = new Material(Shader.Find("Standard"));
            return renderer;
        }

        static GameObject Inactive(string name) {
            // Prefabs are kept inactive, so that their scripts get no Awake or Update while they
            // sit as templates.
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject Child(GameObject parent, string name) {
            var go = new GameObject(name);
            // worldPositionStays is false, so the child keeps its default local position, rotation
            // and scale under the parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
