/*
 * Exercises ranged weapons and fishing through the running game. Guns are registered with a
 * GunController and its flash, then selected, reloaded and fired through HUD buttons or the
 * equipment controller. The bow is shot at a deer spawned by an island zone, and the rod is used
 * on a fish set by hand. Magazine and bag counts are read before and after set numbers of frames,
 * so those frame counts carry the timing of the reload, the flash, the arrow's return to the pool
 * and the catch.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Controllers.World.Underwater;
using Assets.Scripts.Models;
using Assets.Scripts.Models.PlayerItems.ItemControllers;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Combat {
    /// <summary>Firearms, the bow and fishing.</summary>
    public class RangedTests : CombatTest {
        /// <summary>
        /// Adds items to the player's inventory by id; the tests use it for ammunition and arrows.
        /// </summary>
        static void Add(string id, int amount) => Support.Level.Player.InventoryController.PlayerInventory.AddItem(id, amount);

        [Fact]
        public void PistolReloadsFromTheBagThenShootsOneRound() {
            CombatWorld.InHand("colt_in_hand", gun: true);
            var game = Support.Level.StartNewGame();
            var colt = Select("colt");
            Assert.IsType<PistolItemController>(Support.Level.Player.PlayerEquipmentController.GetCurrentItemController());
            // There are 10 rounds in the bag and the magazine is empty. After the reload the
            // magazine holds 7 and the bag 3, so 7 is the magazine size this test expects.
            Add("ammo_colt", 10);
            UICamera.Click(Support.Level.Hud.WeaponViewHud.ReloadButton);
            Assert.True(CombatWorld.FxPlayed(game, "pistol_reload"));
            EngineLoop.RunFrames(47);
            Assert.Equal(7, colt.AmmoAmount);
            Assert.Equal(3, Bag("ammo_colt"));

            UICamera.Click(Support.Level.Hud.ActionButtons.AttackButton);
            // The attack click fires at once and spends one of the 7 rounds.
            Assert.Equal(6, colt.AmmoAmount);
            Assert.True(CombatWorld.FxPlayed(game, "pistol_shot"));
            var flash = Support.Level.Player.GetComponentsInChildren<Assets.Scripts.Controllers.WeaponControllers.GunController>(true).Single().FireEffect;
            Assert.True(flash.activeSelf);
            // The flash object is on right after the shot and off again 3 frames later.
            EngineLoop.RunFrames(3);
            Assert.False(flash.activeSelf);
        }

        [Fact]
        public void EmptyMagazineClicksAShotCancelsTheReloadAndAShortStockLoadsWhatIsLeft() {
            CombatWorld.InHand("colt_in_hand", gun: true);
            var game = Support.Level.StartNewGame();
            var colt = Select("colt");
            var equipment = Support.Level.Player.PlayerEquipmentController;
            // Firing with nothing loaded plays the empty click and no shot sound.
            equipment.AttackClicked();
            Assert.True(CombatWorld.FxPlayed(game, "gun_empty"));
            Assert.False(CombatWorld.FxPlayed(game, "pistol_shot"));
            Assert.Equal(0, colt.AmmoAmount);

            Add("ammo_colt", 4);
            // With 1 round loaded, an attack during the reload fires that round and cancels the
            // reload. After 60 frames the magazine is empty and the bag still holds all 4.
            colt.AmmoAmount = 1;
            equipment.ReloadClicked();
            equipment.AttackClicked();
            EngineLoop.RunFrames(60);
            Assert.Equal(0, colt.AmmoAmount);
            Assert.Equal(4, Bag("ammo_colt"));

            // A full reload from a bag of 4 loads all 4, short of the 7 a full magazine takes, and
            // leaves the bag empty.
            equipment.ReloadClicked();
            EngineLoop.RunFrames(47);
            Assert.Equal(4, colt.AmmoAmount);
            Assert.Equal(0, Bag("ammo_colt"));
        }

        [Fact]
        public void RifleReloadAnimationEventFillsTheMagazine() {
            CombatWorld.InHand("rifle_in_hand", gun: true);
            Support.Level.StartNewGame();
            var rifle = Select("rifle");
            Add("ammo_rifle", 8);
            // The rig's reload-finished animation event is called directly. With 8 rounds in the
            // bag it loads 5 and leaves 3.
            var resender = new GameObject("RifleHandsRig").AddComponent<AnimationEventResender>();
            resender.Pvc = Support.Level.Player;
            resender.OnReloadFinished();
            Assert.Equal(5, rifle.AmmoAmount);
            Assert.Equal(3, Bag("ammo_rifle"));
        }

        [Fact]
        public void BowShootsAPooledArrowThatFliesSticksInADeerAndReturnsToThePool() {
            CombatWorld.InHand("bow_in_hand");
            CombatWorld.Arrow();
            // The deer prefab is registered, and the zone built with the island spawns one deer at
            // (130, 0, 100).
            CombatWorld.Animal<BasicLifeForm>("deer", "Deer");
            Support.Level.OnIslandBuilt = _ => CombatWorld.Zone(new Vector3(130f, 0f, 100f), AnimalType.Deer);
            Support.Level.StartNewGame();
            var player = Support.Level.Player;
            Select("bow");
            Assert.IsType<BowItemController>(player.PlayerEquipmentController.GetCurrentItemController());

            // Without arrows, the attack starts no action.
            UICamera.Click(Support.Level.Hud.ActionButtons.AttackButton);
            Assert.Null(player.CurrentPlayerAction);

            Add("arrow", 3);
            UICamera.Click(Support.Level.Hud.ActionButtons.AttackButton);
            Assert.IsType<BowAttack>(player.CurrentPlayerAction);
            // Shooting takes an arrow from the bag, 3 down to 2, and one ArrowController must
            // appear within the 5 s limit; two frames later it has moved.
            Assert.True(RunUntil(() => CombatWorld.Live<ArrowController>().Length == 1, 5f));
            Assert.Equal(2, Bag("arrow"));
            var arrow = CombatWorld.Live<ArrowController>()[0];
            var from = arrow.transform.position;
            EngineLoop.RunFrames(2);
            Assert.NotEqual(from, arrow.transform.position);

            // The engine reports the arrow's collision with the deer's body.
            var deer = CombatWorld.Live<BasicLifeForm>().Single();
            var body = deer.GetComponentInChildren<AnimalColliderLink>();
            // The collision is sent by hand with the deer body's collider. The hit must leave the
            // deer's health at 75 or less, and the arrow is parented to the body and stops moving.
            arrow.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = body.GetComponent<Collider>() });
            Assert.True(deer.Health <= 75f);
            Assert.Same(body.transform, arrow.transform.parent);
            var stuck = arrow.transform.position;
            EngineLoop.RunFrames(2);
            Assert.Equal(stuck, arrow.transform.position);

            // After 155 more frames the arrow is marked free, and the pool hands out that same
            // instance for the next arrow.
            EngineLoop.RunFrames(155);
            Assert.True(arrow.IsFree);
            var again = Support.Level.Game.LevelManager.ArrowsPool.CreateArrow((Assets.Scripts.Models.Items.SpecialItems.ItemArrow)FactoryManager.ItemBasePool.GetItem("arrow"));
            Assert.Same(arrow, again);
        }

        [Fact]
        public void RodCatchesTheHookedFishAsSeaBream() {
            CombatWorld.InHand("fishing_rod_in_hand");
            Support.Level.OnIslandBuilt = _ => new GameObject("FishSpawn").AddComponent<FishSpawnController>();
            var game = Support.Level.StartNewGame();
            var fishing = game.LevelManager.FishSpawnController;
            // The spawn controller starts with 5 fish to spawn, and a catch lowers that to 4.
            Assert.Equal(5, fishing.FishSpawnCount);
            Select("fishing_rod");
            var water = new GameObject("Water");
            water.transform.position = Camera.main.transform.position + Vector3.down * 2f;   // below the rod
            water.AddComponent<BoxCollider>();
            water.AddComponent<WaterVolumeController>();
            var fish = new GameObject("fish").AddComponent<FishController>();
            fishing.NearFish = fish;
            EngineLoop.RunFrames(1);   // the rod's ray meets the water with a fish near: the hook window opens
            // Attack taps repeat until NearFish clears, capped at 30 so the loop always ends.
            for (int i = 0; i < 30 && fishing.NearFish != null; i++)
                UICamera.Click(Support.Level.Hud.ActionButtons.AttackButton);
            Assert.Null(fishing.NearFish);
            Assert.Equal(4, fishing.FishSpawnCount);
            Assert.True(fish.IsDead);
            // The fish dies at once, but the raw_sea_bream reaches the bag only after 32 more
            // frames, and the fish is then marked to be freed.
            Assert.Equal(0, Bag("raw_sea_bream"));
            EngineLoop.RunFrames(32);
            Assert.Equal(1, Bag("raw_sea_bream"));
            Assert.True(fish.NeedToBeFree);
        }
    }
}
