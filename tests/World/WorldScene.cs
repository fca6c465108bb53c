// Builders of this area: the island scene's world objects (car placer, airplane, spawn zones) and the prefabs
// they instantiate (Pickup, airdrop_box, producers, garden bed, plants), built in code as the scene and prefabs
// hold them (the engine's part).
using System;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Airplanes;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi;
using Assets.Scripts.Models;
using EVP;
using Tests.Support;
using UnityEngine;

namespace Tests.World {
    using Level = Tests.Support.Level;

    /// <summary>A level test whose island scene also holds what the test adds through <see cref="Scene"/>.</summary>
    public abstract class WorldTest : EngineTest {
        /// <summary>Builds extra scene objects when the island loads (before the level initialises).</summary>
        protected Action Scene;

        /// <summary>
        /// Hooks the island build for every test built on this class; the null check leaves the
        /// plain island when a test sets no Scene.
        /// </summary>
        protected WorldTest() {
            Level.OnIslandBuilt = name => Scene?.Invoke();
        }

        protected static GameObject Child(GameObject parent, string name) {
            var go = new GameObject(name);
            // Passing false keeps the child's local position, rotation and scale at identity, so
            // it sits exactly at its parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The Pickup prefab: vehicle physics, the car script and its parts (lights off).</summary>
        protected static void RegisterPickup() {
            var root = new GameObject("Pickup");
            // The template is deactivated before components are added, so none of its scripts wake
            // on the template itself.
            root.SetActive(false);
            root.AddComponent<Rigidbody>();
            root.AddComponent<VehicleController>();
            root.AddComponent<VehicleAudio>();
            var car = root.AddComponent<OihCarController>();
            // Headlight and beams start switched off; the lights button test expects the beams
            // object to turn on.
            car.CarHeadlight = Child(root, "Headlight").AddComponent<Light>();
            car.CarHeadlight.gameObject.SetActive(false);
            car.CarHeadlightGo = Child(root, "HeadlightBeams");
            car.CarHeadlightGo.SetActive(false);
            car.SteeringWheelObject = Child(root, "SteeringWheel").transform;
            car.TrunkObject = Child(root, "Trunk");
            car.HoodObject = Child(root, "Hood");
            car.SpeedArrow = Child(root, "SpeedArrow").transform;
            car.GasLevelArrow = Child(root, "GasLevelArrow").transform;
            car.RpmArrow = Child(root, "RpmArrow").transform;
            car.PlayerPlaceInCar = Child(root, "Seat");
            car.ExitPoint = Child(root, "ExitPoint");
            // These starting values feed the worked numbers in the car tests: gas 30, body 73.6
            // (shown as 73%), and 50 for the oil and the other parts.
            car.InitGasLevel = 30f;
            car.InitBodyCondition = 73.6f;
            car.InitOilCondition = car.InitBeltsCondition = car.InitSparkPlugsCondition = 50f;
            car.InitWheelFLCondition = car.InitWheelFRCondition = car.InitWheelRLCondition = car.InitWheelRRCondition = 50f;
            Level.Register("Pickup", root);
        }

        /// <summary>The scene's airplane (hidden model, lights) under its manager, and the airdrop_box prefab.</summary>
        protected static PassingAirplaneManager BuildAirplane() {
            // The crate is built as an inactive prefab with an inventory box and registered under
            // airdrop_box.
            var crate = new GameObject("airdrop_box");
            crate.SetActive(false);
            crate.AddComponent<BoxCollider>();
            crate.AddComponent<InventoryBox>();
            Level.Register("airdrop_box", crate);

            var root = new GameObject("PassingAirplaneManager");
            // The manager's root stays inactive while the plane, model and lights are wired, and
            // is switched on at the end, so it wakes with AirplaneModel already set.
            root.SetActive(false);
            var manager = root.AddComponent<PassingAirplaneManager>();
            var planeGo = Child(root, "PassingAirplane");
            // The plane starts 300 units above the origin.
            planeGo.transform.position = new Vector3(0f, 300f, 0f);
            var plane = planeGo.AddComponent<PassingAirplane>();
            plane.AirplaneModel = Child(planeGo, "Model");
            plane.LightsController = Child(planeGo, "Lights").AddComponent<AirplaneLightsController>();
            manager.AirplaneModel = plane;
            root.SetActive(true);
            return manager;
        }

        /// <summary>An aggregator of spawn zones, each a one-triangle mesh (world coordinates) with its spawn list.</summary>
        protected static ResourceSpawnZonesAgregator BuildSpawnZones() {
            // Unlike the prefabs, the aggregator is created active, since it is a scene object.
            return new GameObject("ResourceSpawnZonesAgregator").AddComponent<ResourceSpawnZonesAgregator>();
        }

        protected static T AddZone<T>(ResourceSpawnZonesAgregator agregator, Vector3 corner) where T : SpawnZone {
            var go = Child(agregator.gameObject, typeof(T).Name);
            go.AddComponent<MeshRenderer>();
            // The vertices are world coordinates forming a right triangle with legs of 2 along x
            // and z; for example, corner (110, 0, 110) spans to (112, 0, 110) and (110, 0, 112).
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh {
                vertices = new[] { corner, corner + new Vector3(2f, 0f, 0f), corner + new Vector3(0f, 0f, 2f) },
                triangles = new[] { 0, 1, 2 }
            };
            // The mesh and TriangulateZoneApi are added before the zone component, so when T wakes
            // on the active child both already exist.
            go.AddComponent<TriangulateZoneApi>();
            return go.AddComponent<T>();
        }

        protected static WorldItemsSpawnZone AddItemZone(ResourceSpawnZonesAgregator agregator, Vector3 corner, string itemName, int amount) {
            var zone = AddZone<WorldItemsSpawnZone>(agregator, corner);
            // The sample carries the item type and stays inactive as the zone's spawn template.
            var sample = new GameObject(itemName).AddComponent<WorldItem>();
            sample.ItemType = itemName;
            sample.gameObject.SetActive(false);
            // A chance of 100 with the given amount; the streaming tests expect one item per zone
            // with amount 1.
            zone.SpawnList = new System.Collections.Generic.List<SerializedWorldItemSpawnType> {
                new SerializedWorldItemSpawnType { WorldItemToSpawn = sample, Amount = amount, Chance = 100f }
            };
            return zone;
        }

        protected static ResourceProducersSpawnZone AddStoneZone(ResourceSpawnZonesAgregator agregator, Vector3 corner) {
            var producer = new GameObject("producer_stone");
            producer.SetActive(false);
            producer.AddComponent<BoxCollider>();
            producer.AddComponent<ResourceProducer>().ProducerType = ResourceProducerType.Stone;
            // The producer is registered as a prefab under producer_stone, while the zone's spawn
            // list names only the Stone producer type.
            Level.Register("producer_stone", producer);
            var zone = AddZone<ResourceProducersSpawnZone>(agregator, corner);
            // Names the Stone producer type at a chance of 100 with an amount of 1, matching the
            // single producer the streaming tests find.
            zone.SpawnList = new System.Collections.Generic.List<SerializedResourceProducerSpawnType> {
                new SerializedResourceProducerSpawnType { ResourceProducerPlacerType = ResourceProducerType.Stone, Amount = 1, Chance = 100f }
            };
            return zone;
        }
    }
}
