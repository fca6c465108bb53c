// Builders for the combat tests, the engine's part: weapon, arrow and animal prefabs built in code as the
// prefabs hold them, and an animal spawn zone as the island scene holds it.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.WeaponControllers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Controllers.World.ZoneSystem;
using Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi;
using Assets.Scripts.Models;
using UnityEngine;
using Tests.Support;
using UnityEngine.AI;

namespace Tests.Combat {
    /// <summary>A player in FarmIsland holds what a quick-slot tap selects; Swing taps the attack button and lets the
    /// swing finish; Bag counts an item in its inventory.</summary>
    public abstract class CombatTest : EngineTest {
        protected static ItemHolder Select(string id) {
            var holder = FactoryManager.ItemHolderFactory.GetItem(id, 1);
            Support.Level.Player.PlayerEquipmentController.OnQuickSlotClicked(holder);
            return holder;
        }

        protected static void Swing() {
            UICamera.Click(Support.Level.Hud.ActionButtons.AttackButton);
            EngineLoop.RunFrames(20);
        }

        protected static int Bag(string id) => Support.Level.Player.InventoryController.PlayerInventory.GetAmountResourceByName(id);
    }

    static class CombatWorld {
        /// <summary>An in-hand weapon prefab; a gun carries GunController with its muzzle flash.</summary>
        public static void InHand(string name, bool gun = false) {
            var root = new GameObject(name);
            root.SetActive(false);
            if (gun) {
                var flash = new GameObject("FireEffect");
                flash.transform.SetParent(root.transform, false);
                flash.SetActive(false);
                root.AddComponent<GunController>().FireEffect = flash;
            }
            Tests.Support.Level.Register(name, root);
        }

        public static void Arrow() {
            var root = new GameObject("arrow");
            root.SetActive(false);
            root.AddComponent<BoxCollider>();
            root.AddComponent<ArrowController>();
            Tests.Support.Level.Register("arrow", root);
        }

        /// <summary>An animal prefab: Animator, AudioSource, NavMeshAgent, NavigationAgent and the life form on the
        /// root, the body collider with its AnimalColliderLink below.</summary>
        public static T Animal<T>(string prefab, string name) where T : BasicLifeForm {
            var root = new GameObject(prefab);
            root.SetActive(false);
            root.AddComponent<Animator>();
            root.AddComponent<AudioSource>();
            root.AddComponent<NavMeshAgent>();
            root.AddComponent<NavigationAgent>();
            var life = root.AddComponent<T>();
            life.Name = name;
            life.ReactionLevelWorry = 1f;
            life.MaxWorry = 2f;
            life.WalkSpeed = 2f;
            life.RunSpeed = 6f;
            life.DeadSound = prefab + "_dead";
            var body = new GameObject("Body");
            body.transform.SetParent(root.transform, false);
            body.AddComponent<BoxCollider>();
            body.AddComponent<AnimalColliderLink>().Animal = life;
            Tests.Support.Level.Register(prefab, root);
            return life;
        }

        /// <summary>A spawn zone under the scene's aggregator: a one-triangle mesh at the given point, its
        /// NavigationZoneApi and one animal of the given type to place.</summary>
        public static AnimalsSpawnZone Zone(Vector3 at, AnimalType type, float trackSqrDistance = 1000000f) {
            var aggregator = Object.FindObjectOfType<AnimalsSpawnZonesAggregator>()
                ?? new GameObject("AnimalsZones").AddComponent<AnimalsSpawnZonesAggregator>();
            var go = new GameObject("AnimalsZone");
            go.transform.SetParent(aggregator.transform, false);
            go.transform.position = at;
            var mesh = new Mesh { vertices = new[] { at, at + new Vector3(2f, 0f, 0f), at + new Vector3(0f, 0f, 2f) }, triangles = new[] { 0, 1, 2 } };
            mesh.RecalculateBounds();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<NavigationZoneApi>().TrackPlayerSqrDistance = trackSqrDistance;
            var zone = go.AddComponent<AnimalsSpawnZone>();
            zone.SpawnList = new List<SerializedAnimalSpawnObject> {
                new SerializedAnimalSpawnObject { SpawnableAnimal = type, Amount = 1, Chance = 100f }
            };
            return zone;
        }

        /// <summary>A stone producer as its prefab holds it (collider, producer), initialized as the level does.</summary>
        public static ResourceProducer Stone(GameManager game, Vector3 position) {
            var go = new GameObject("stone");
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            var stone = go.AddComponent<ResourceProducer>();
            stone.ProducerType = ResourceProducerType.Stone;
            stone.Init(game);
            return stone;
        }

        /// <summary>A point the player's camera looks at, the given distance ahead.</summary>
        public static Vector3 InFront(float distance) => Camera.main.transform.position + Camera.main.transform.forward * distance;

        public static T[] Live<T>() where T : class => Object.FindObjectsOfType<T>();

        public static bool FxPlayed(GameManager game, string sound) =>
            game.SoundManager.AudioSources.GameFxSources.Any(s => s.SoundName == sound);

        public static int Achievement(GameManager game, AchievementType type) =>
            (int)game.DataManager.SocialManager.AchievementsController.GetSerializedJson()[type.ToString()]["CurrentValue"].n;
    }
}
