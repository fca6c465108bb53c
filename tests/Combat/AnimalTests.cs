/*
 * These tests cover animal zones and the animals' state machines. StartWithZone sets the
 * island-built callback so that it creates a zone of the given animal type at the given point,
 * keeps that zone in the field, and then starts the game. RunUntil waits for a spawned animal to
 * appear. The tests then move the animal by hand and drive it with knife swings or by setting its
 * state and fields directly. The checks cover the current behaviour state, health, the player's
 * stats and ratings, the carcass inventory, and zone activation.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.Characters.Behaviours;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi;
using Assets.Scripts.Models;
using Tests.Support;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests.Combat {
    /// <summary>Animal zones spawn animals whose state machines idle, flee, chase and bite, and die into a carcass box.</summary>
    public class AnimalTests : CombatTest {
        AnimalsSpawnZone zone;

        GameManager StartWithZone(Vector3 at, AnimalType type) {
            // The zone is created inside the island-built callback, so it exists before the game
            // finishes starting and spawning begins.
            Support.Level.OnIslandBuilt = _ => zone = CombatWorld.Zone(at, type);
            return Support.Level.StartNewGame();
        }

        [Fact]
        public void DeerSpawnsInItsZoneFleesWhenHitAndDiesIntoACarcassBox() {
            CombatWorld.Animal<BasicLifeForm>("deer", "Deer");
            CombatWorld.InHand("knife_in_hand");
            var game = StartWithZone(new Vector3(130f, 0f, 100f), AnimalType.Deer);
            // The test waits up to five seconds for exactly one deer to be alive.
            Assert.True(RunUntil(() => CombatWorld.Live<BasicLifeForm>().Length == 1, 5f));
            var deer = CombatWorld.Live<BasicLifeForm>()[0];
            Assert.Same(zone, deer.Habitat);
            Assert.IsType<BasicLifeFormBehavior.BaseIdleState>(deer.Behaviour.CurrentState);

            // The stand-in's agent does not walk: the test brings the deer in front of the player, as it would walk up.
            deer.transform.position = CombatWorld.InFront(2f);
            // The knife is selected and swung. The hit lowers the deer's health, puts the deer
            // into its run state and sets its agent's speed to 6.
            Select("knife");
            Swing();
            Assert.True(deer.Health < 100f);
            Assert.IsType<BasicLifeFormBehavior.BaseRunState>(deer.Behaviour.CurrentState);
            Assert.Equal(6f, deer.GetComponent<NavMeshAgent>().speed);

            int hunted = Support.Level.Player.PlayerStatsController.Ratings.PlayerHunted;
            while (deer.Health > 0f) Swing();
            Assert.IsType<BasicLifeFormBehavior.BaseDeadState>(deer.Behaviour.CurrentState);
            var carcass = deer.GetComponentInChildren<AnimalColliderLink>().GetComponent<InventoryBox>();
            Assert.NotNull(carcass);
            Assert.True(carcass.InitialItems["raw_meat"] >= 1 && carcass.InitialItems["cloth"] >= 2);
            Assert.Equal(1, CombatWorld.Achievement(game, AchievementType.BeginnerHunter));
            // One kill is expected to raise the PlayerHunted rating by two and to grant the
            // BeginnerHunter achievement once.
            Assert.Equal(hunted + 2, Support.Level.Player.PlayerStatsController.Ratings.PlayerHunted);
        }

        PredatorAnimal WolfNextToPlayer() {
            var template = CombatWorld.Animal<PredatorAnimal>("wolf", "Wolf");
            // With DamagePerSec at 15 and DamageAnimTime at 1, the bite test expects one bite to
            // take exactly 15 health.
            template.DamagePerSec = 15f;
            template.DamageAnimTime = 1f;
            template.IdleTime = 5f;
            template.AttackSound = "wolf_attack";
            StartWithZone(new Vector3(100f, 0f, 104f), AnimalType.Wolf);
            Assert.True(RunUntil(() => CombatWorld.Live<PredatorAnimal>().Length == 1, 5f));
            return CombatWorld.Live<PredatorAnimal>()[0];
        }

        // The stand-in's NavMeshAgent does not walk: the test carries the wolf to the player, as the agent would.
        static void KeepBeside(PredatorAnimal wolf) =>
            wolf.transform.position = Support.Level.Player.CachedTransform.position + new Vector3(1f, 0f, 0f);

        [Fact]
        public void WolfNearThePlayerGetsWorriedThenAttacksAndBites() {
            var wolf = WolfNextToPlayer();
            var stats = Support.Level.Player.PlayerStatsController;
            float health = stats.Health.CurrentValue;
            // The wolf is moved next to the player again on every poll, until the player's health
            // drops or five seconds pass.
            Assert.True(RunUntil(() => { KeepBeside(wolf); return stats.Health.CurrentValue < health; }, 5f));
            Assert.IsType<PredatorBehaviour.PredatorAttackState>(wolf.Behaviour.CurrentState);
            Assert.Equal(health - 15f, stats.Health.CurrentValue, 3);
        }

        [Fact]
        public void CalmedWolfInAttackWalksAwayWithoutBitingThatFrame() {
            var wolf = WolfNextToPlayer();
            KeepBeside(wolf);
            // The wolf is forced into the attack state with its worry of 0 below the reaction
            // level of 5 and its damage timer at 0. On the next frame it must leave for the walk
            // state without dealing damage.
            wolf.Behaviour.GoTo<PredatorBehaviour.PredatorAttackState>();
            wolf.ReactionLevelWorry = 5f;
            wolf.CurrentWorry = 0f;
            wolf.DamageTimer = 0f;
            var stats = Support.Level.Player.PlayerStatsController;
            float health = stats.Health.CurrentValue;
            EngineLoop.RunFrames(1);
            Assert.IsType<PredatorBehaviour.PredatorWalkState>(wolf.Behaviour.CurrentState);
            Assert.Equal(health, stats.Health.CurrentValue);
        }

        // A zone 2700 units away lies in a cluster that is switched off and is initialised late (low priority).
        [Fact]
        public void FarZoneInASwitchedOffClusterSpawnsNoAnimals() {
            CombatWorld.Animal<BasicLifeForm>("deer", "Deer");
            // The point (-1900, 0, -1900) lies about sqrt(1900² + 1900²) ≈ 2687 units from the
            // world origin on the ground plane.
            StartWithZone(new Vector3(-1900f, 0f, -1900f), AnimalType.Deer);
            Assert.Equal(NavZoneApiState.Disabled, zone.ZoneApi.State);   // the zone's state at start follows the player's distance
            // The zone does get initialised within five seconds, but after two more frames it is
            // still not activated and has spawned no deer.
            Assert.True(RunUntil(() => zone.Initialized, 5f));
            EngineLoop.RunFrames(2);
            Assert.False(zone.Activated);
            Assert.Empty(CombatWorld.Live<BasicLifeForm>());
        }
    }
}
