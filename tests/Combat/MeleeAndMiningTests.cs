/*
 * Drives melee attacks and gathering through the live game. Each test registers in-hand prefabs
 * through CombatWorld, starts a new game, selects a tool through the quick-slot path and presses
 * the attack button. It then checks the current action, played sounds, bag counts, achievements
 * and skills after a set number of frames. Prefabs are registered before StartNewGame, and the
 * tree test hooks OnIslandBuilt so its terrain trees are in place when the island is built. The
 * last test drives a hit point's particle systems directly, without starting a game.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.PlayerItems.ItemControllers;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Combat {
    /// <summary>Melee weapons, and mining and chopping.</summary>
    public class MeleeAndMiningTests : CombatTest {

        [Fact]
        public void AttackButtonWithAnAxeSwingsAtFourTenthsOfASecond() {
            CombatWorld.InHand("axe_in_hand");
            var game = Support.Level.StartNewGame();
            Select("axe");
            Assert.IsType<MeleeItemController>(Support.Level.Player.PlayerEquipmentController.GetCurrentItemController());
            UICamera.Click(Support.Level.Hud.ActionButtons.AttackButton);
            // The click alone starts the MeleeAttack action, before any frame runs; the swing
            // itself resolves as frames pass.
            Assert.IsType<MeleeAttack>(Support.Level.Player.CurrentPlayerAction);
            EngineLoop.RunFrames(10);
            // Ten frames fall short of the 0.4 s swing point, so no swing sound has played yet.
            Assert.False(CombatWorld.FxPlayed(game, "melee_swing"));
            // Nothing lies in front of the player: the swing at 0.4 s resolves as a miss, with the air sound.
            EngineLoop.RunFrames(4);
            Assert.True(CombatWorld.FxPlayed(game, "melee_swing"));
            EngineLoop.RunFrames(6);
            // Twenty frames in all end the swing and clear CurrentPlayerAction.
            Assert.Null(Support.Level.Player.CurrentPlayerAction);
        }

        /// <summary>The terrain tree and the prefab the manager moves onto the tree nearest the player (2 units ahead).</summary>
        static void TreeOnTerrain() {
            // The spawner prefab is kept inactive and stored under the name the resource lookup is
            // asked for, carrying a collider and a tree-type ResourceProducer.
            var spawner = new GameObject("TreeBaseResSpawner");
            spawner.SetActive(false);
            spawner.AddComponent<BoxCollider>();
            spawner.AddComponent<ResourceProducer>().ProducerType = ResourceProducerType.Tree;
            Resources.Add("TreeBaseResSpawner", spawner);
            // The hook runs once the island exists. Of the two instances, given in normalized
            // terrain coordinates, the first at (0.1, 0.102) is the one the test expects the
            // producer on, and the second at (0.9, 0.9) lies far off.
            Support.Level.OnIslandBuilt = _ => Terrain.activeTerrain.terrainData.treeInstances = new[] {
                new TreeInstance { position = new Vector3(0.1f, 0f, 0.102f), heightScale = 1f },
                new TreeInstance { position = new Vector3(0.9f, 0f, 0.9f), heightScale = 1f },
            };
        }

        [Fact]
        public void AxeOnTheNearestTerrainTreeGivesWoodLumberjackAndStrength() {
            TreeOnTerrain();
            CombatWorld.InHand("axe_in_hand");
            var game = Support.Level.StartNewGame();
            var tree = CombatWorld.Live<ResourceProducer>().Single(p => p.ProducerType == ResourceProducerType.Tree);
            // 160 frames let the manager move the producer; the asserts expect it at world x 100,
            // z 102, on the first instance, with wood as its material.
            EngineLoop.RunFrames(160);
            Assert.Equal(100f, tree.transform.position.x, 3);
            Assert.Equal(102f, tree.transform.position.z, 3);
            Assert.Equal(MaterialType.Wood, tree.GetMaterialType());

            Select("axe");
            var strength = Support.Level.Player.PlayerStatsController.Skills.UpgradableStats["Strength"];
            float points = strength.CurrentValue;
            Support.Level.Player.PlayerMovementController.RotationY = 30f;   // looks up at the trunk
            // One swing must yield at least 2 wood, the Lumberjack achievement must count the same
            // amount of wood, and the Strength skill must gain points.
            Swing();
            int wood = Bag("wood");
            Assert.True(wood >= 2);
            Assert.Equal(wood, CombatWorld.Achievement(game, AchievementType.Lumberjack));
            Assert.True(strength.CurrentValue > points);
        }

        [Fact]
        public void StoneGivesNothingToAKnifeAndBreaksWhenItsLastStoneIsMined() {
            CombatWorld.InHand("knife_in_hand");
            CombatWorld.InHand("axe_in_hand");
            var game = Support.Level.StartNewGame();
            var stone = CombatWorld.Stone(game, CombatWorld.InFront(2f));
            // Cutting the stone's first product down to 1 unit means a single successful hit
            // empties it.
            stone.Products[0] = new System.Collections.Generic.KeyValuePair<ItemBase, int>(stone.Products[0].Key, 1);
            Select("knife");
            // The knife swing yields no stone, so the bag stays at 0.
            Swing();
            Assert.Equal(0, Bag("stone"));

            Select("axe");
            Swing();
            Assert.Equal(1, Bag("stone"));
            Assert.Equal(1, CombatWorld.Achievement(game, AchievementType.Miner));
            // The axe took the last unit, so Products is empty and the producer is in its destroy
            // state; 35 frames later Unity's null comparison shows the object destroyed.
            Assert.Empty(stone.Products);
            Assert.True(stone.OnDestroyState);
            EngineLoop.RunFrames(35);
            Assert.True(stone == null);
        }

        [Fact]
        public void WeaponHitPointEmitsBloodOrSawdust() {
            var point = new GameObject("HitPoint").AddComponent<WeaponInteractionPoint>();
            point.BloodFxParticleGen = new GameObject("Blood").AddComponent<ParticleSystem>();
            point.SawdustFxParticleGen = new GameObject("Sawdust").AddComponent<ParticleSystem>();
            // Each Emit name starts one particle system: sawdust plays alone, and blood starts
            // only on its own call.
            point.Emit("sawdust");
            Assert.True(point.SawdustFxParticleGen.isPlaying);
            Assert.False(point.BloodFxParticleGen.isPlaying);
            point.Emit("blood");
            Assert.True(point.BloodFxParticleGen.isPlaying);
        }
    }
}
