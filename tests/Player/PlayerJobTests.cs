/*
 * Runs a player through a new FarmIsland game and checks what input, stats and the HUD do. xUnit
 * builds a fresh instance for every test, so the constructor boots a new game each time and
 * Dispose tears it down. Each test feeds input through Input.SetTouches, SetAxis, SetKey or
 * UICamera.Click, advances the engine with Frames or RunUntil, then reads position, stats, HUD
 * mode, open dialogs or sounds. Expected stat values multiply frame counts by Time.deltaTime, so
 * they assume an even frame step.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.UI.GameUi;
using Assets.Scripts.UI.GameUi.GameDialogs;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Player {
    using Level = Tests.Support.Level;

    /// <summary>A player in FarmIsland started through the game's own code: one test a topic,
    /// then the rules and mends they rest on.</summary>
    public class PlayerJobTests : EngineTest {
        readonly GameManager game;
        readonly PlayerViewController player;
        readonly PlayerMovementController movement;
        readonly GamePlayScreenView hud;
        /// <summary>
        /// Every log message received after the constructor hooked OnLog; the sleep save-and-exit
        /// test searches it for a dialog warning.
        /// </summary>
        readonly List<string> log = new List<string>();

        public PlayerJobTests() {
            // CompletePlayer must come after StartNewGame and the Level.Player read, since it
            // works on the spawned player; the log hook goes last, so boot messages stay out of
            // log.
            PlayerScene.RegisterDialogs();
            game = Level.StartNewGame();
            player = Level.Player;
            hud = Level.Hud;
            movement = player.PlayerMovementController;
            PlayerScene.CompletePlayer(player);
            Application.logMessageReceived += OnLog;
        }

        /// <summary>
        /// Unhooks the static log event before the base class resets the engine, so later tests'
        /// messages never reach this instance's list.
        /// </summary>
        public override void Dispose() {
            Application.logMessageReceived -= OnLog;
            base.Dispose();
        }

        void OnLog(string text, string stack, LogType type) => log.Add(text);

        static void Frames(int n) => EngineLoop.RunFrames(n);

        static Touch Finger(int id, float x, float y, TouchPhase phase) => new Touch { fingerId = id, position = new Vector2(x, y), phase = phase };

        /// <summary>A finger put down at (x, y), then dragged by (dx, dy): one frame each.</summary>
        static void Drag(int id, float x, float y, float dx, float dy) {
            // Began, then Moved, one frame each; SetTouches with no arguments then clears every
            // touch, so the finger vanishes without an Ended phase.
            Input.SetTouches(Finger(id, x, y, TouchPhase.Began));
            Frames(1);
            Input.SetTouches(Finger(id, x + dx, y + dy, TouchPhase.Moved));
            Frames(1);
            Input.SetTouches();
        }

        /// <summary>
        /// Returns null when no dialog of type T is open, which tests use to check that a dialog
        /// closed.
        /// </summary>
        T OpenDialog<T>() where T : Component => hud.OpenedDialogViews.OfType<T>().FirstOrDefault();

        // ---- new game ----

        [Fact]
        public void NewGameCreatesPlayerWithControllersAndHud() {
            // Expected slot counts are 20 bag, 4 equipment and 5 quick slots; only x and z are
            // compared, against the (100, 100) of the RespawnPosition that Level builds in island
            // scenes.
            Assert.True(player.Initialized);
            Assert.Same(hud, player.PlayerUiController.GameScreenView);
            Assert.Equal("HUD_Simple", hud.ScreenMode);
            Assert.NotNull(player.PlayerCameraFxController.PlayerCamera);
            var inventory = player.InventoryController.PlayerInventory;
            Assert.Equal(new[] { 20, 4, 5 }, new[] { inventory.BagInventory.Slots.Count, inventory.EquipmentInventory.Slots.Count, inventory.QuickSlots.Slots.Count });
            Assert.Equal(new Vector2(100f, 100f), new Vector2(player.transform.position.x, player.transform.position.z));
        }

        // ---- touch ----

        [Fact]
        public void LeftFingerWalksForwardRightFingerTurns() {
            // x = 200 puts the finger on the left side; moving it 100 pixels up from where it
            // began must walk the player along +z.
            float z = player.transform.position.z;
            Input.SetTouches(Finger(1, 200, 300, TouchPhase.Began));
            Frames(1);
            Input.SetTouches(Finger(1, 200, 400, TouchPhase.Moved));
            Frames(3);
            Assert.True(player.transform.position.z > z + 0.1f);

            // After Ended, two frames let movement settle, then z must hold to three decimals over
            // two more frames.
            Input.SetTouches(Finger(1, 200, 400, TouchPhase.Ended));
            Frames(2);
            z = player.transform.position.z;
            Frames(2);
            Assert.Equal(z, player.transform.position.z, 3);

            // A 100-pixel horizontal drag at x = 1000 turns the player; yaw is kept in RotationX
            // and must match the transform's y angle to the nearest degree.
            Drag(2, 1000, 300, 100, 0);
            Frames(5);
            Assert.True(movement.RotationX > 10f);
            Assert.Equal(movement.RotationX, player.transform.eulerAngles.y, 0);
        }

        [Fact]
        public void TouchLookPitchIsClampedTo50AndCameraPivotReachesIt() {
            // A 300-pixel upward drag would pitch past the limit, so RotationY stops at exactly
            // 50.
            Drag(2, 1000, 300, 0, 300);
            Frames(8);
            Assert.Equal(50f, movement.RotationY);
            // pitch -50 degrees: the pivot's own quaternion is no longer taken for an angle
            Assert.Equal(310f, movement.CameraPivot.localEulerAngles.x, 1);
        }

        [Fact]
        public void TouchInBottomFifthOfLeftHalfStartsNoStick() {
            float z = player.transform.position.z;
            // Same 200-pixel upward move as the walk test, but starting at y = 100 instead of 300;
            // z must not change.
            Input.SetTouches(Finger(1, 200, 100, TouchPhase.Began));
            Frames(1);
            Input.SetTouches(Finger(1, 200, 300, TouchPhase.Moved));
            Frames(3);
            Assert.Equal(z, player.transform.position.z, 3);
        }

        // ---- gamepad and keyboard ----

        [Fact]
        public void GamepadSticksWalkAndTurn() {
            float z = player.transform.position.z;
            Input.SetAxis("Joystick Vertical 1", 1f);
            Input.SetAxis("Joystick Horizontal 2", 1f);
            Frames(3);
            Assert.True(player.transform.position.z > z + 0.1f);
            Assert.True(movement.RotationX > 0f);
        }

        [Fact]
        public void KeyboardWKeyWalksForwardAndReleaseStops() {
            float z = player.transform.position.z;
            Input.SetKey(KeyCode.W, true);
            Frames(3);
            Assert.True(player.transform.position.z > z + 0.1f);
            Input.SetKey(KeyCode.W, false);
            Frames(2);
            z = player.transform.position.z;
            Frames(2);
            Assert.Equal(z, player.transform.position.z, 3);
        }

        [Fact]
        public void MovementLockedWhileADialogIsOpen() {
            // Opens the options panel by the prefab name PlayerScene registered; holding W must
            // then leave movement Locked and z unchanged.
            game.DisplayManager.ShowDialogView("IngameOptionsPanel");
            float z = player.transform.position.z;
            Input.SetKey(KeyCode.W, true);
            Frames(3);
            Assert.True(movement.Locked);
            Assert.Equal(z, player.transform.position.z, 3);
        }

        // ---- jump, run, swim ----

        [Fact]
        public void JumpButtonLiftsPlayerFromTheGround() {
            float y = player.transform.position.y;
            UICamera.Click(hud.ActionButtons.JumpButton);
            Frames(1);
            Assert.True(player.transform.position.y > y);
        }

        [Fact]
        public void JumpInTheAirDoesNothing() {
            // One frame after lifting 5 units the player is airborne, so after the click y must
            // still fall: no jump starts.
            player.transform.position += Vector3.up * 5f;
            Frames(1);
            float y = player.transform.position.y;
            UICamera.Click(hud.ActionButtons.JumpButton);
            Frames(2);
            Assert.True(player.transform.position.y < y);
        }

        [Fact]
        public void RunButtonDoublesSpeedAndReleaseStops() {
            // Two frames before each measurement let the speed settle, then one frame's z step is
            // measured walking and again with "Joystick 5" held. A walk step of 0.1 must become
            // 0.2 to three decimals.
            Input.SetAxis("Joystick Vertical 1", 1f);
            Frames(2);
            float z = player.transform.position.z;
            Frames(1);
            float walk = player.transform.position.z - z;
            Assert.True(walk > 0f);
            Input.SetButton("Joystick 5", true);
            Frames(2);
            z = player.transform.position.z;
            Frames(1);
            Assert.Equal(2 * walk, player.transform.position.z - z, 3);
            Input.SetButton("Joystick 5", false);
            Frames(1);
            Assert.False(movement.RunMode);
        }

        [Fact]
        public void InWaterForwardInputSwimsAtHalfSpeedAlongTheView() {
            // Head(player) finds the PlayerHeadObject that CompletePlayer made sure exists. The
            // expected step is Speed × 0.5 × deltaTime, e.g. speed 5 at 0.02 s gives 0.05, with y
            // unchanged.
            PlayerScene.Head(player).InWaterMode(true);
            Input.SetAxis("Joystick Vertical 1", 1f);
            Frames(2);
            var p = player.transform.position;
            Frames(1);
            Assert.Equal(movement.Speed * 0.5f * Time.deltaTime, (player.transform.position - p).magnitude, 3);
            Assert.Equal(p.y, player.transform.position.y, 3);
        }

        [Fact]
        public void WalkingOnGroundPlaysStepSoundsAndSwimmingPlaysSwimSounds() {
            Input.SetAxis("Joystick Vertical 1", 1f);
            Frames(3);
            Assert.Contains(game.SoundManager.AudioSources.GameFxSources, s => s.SoundName != null && s.SoundName.StartsWith("ground_step_"));
            PlayerScene.Head(player).InWaterMode(true);
            Frames(30);
            Assert.Contains(game.SoundManager.AudioSources.GameFxSources, s => s.SoundName != null && s.SoundName.StartsWith("swim_"));
        }

        // ---- stats and death ----

        [Fact]
        public void StatsChangeEachFrameAndDeathShowsAfterDeathDialog() {
            // Over 30 frames hunger falls 0.03 and infection rises 0.04 per second: at 0.02 s a
            // frame, 0.6 s gives hunger 99.982 and infection 0.024, checked to two decimals.
            var stats = player.PlayerStatsController;
            Frames(30);
            float seconds = 30 * Time.deltaTime;
            Assert.Equal(100f - seconds * 0.03f, stats.Hunger.CurrentValue, 2);
            Assert.Equal(seconds * 0.04f, stats.Infection.CurrentValue, 2);

            player.MakeDamage(30f);
            Assert.Equal(70f, stats.Health.CurrentValue, 3);
            Assert.Contains(game.SoundManager.AudioSources.GameFxSources, s => s.SoundName == "player_hurt");

            // 80 more exceeds the remaining 70, so the player dies; the dead dialog only has to
            // appear within five seconds of frames.
            player.MakeDamage(80f);
            Assert.True(stats.IsDead);
            Assert.Equal("HUD_Death", hud.ScreenMode);
            Assert.True(RunUntil(() => OpenDialog<UiDeadView>() != null, 5f));
        }

        [Fact]
        public void UnderwaterO2DrainsThenHealthDrains() {
            var stats = player.PlayerStatsController;
            // O2 drains 4 per second under water: 0.6 s leaves 97.6. With O2 forced to zero,
            // health drops 100 × 4 / 60, about 6.67, per second, so 0.6 s leaves 96. Leaving the
            // water must lift O2 above zero again.
            PlayerScene.Head(player).UnderWater(true);
            Frames(30);
            Assert.True(stats.IsUnderWater);
            Assert.Equal(100f - 30 * Time.deltaTime * 4, stats.O2Level.CurrentValue, 3);
            stats.O2Level.CurrentValue = 0f;
            Frames(30);
            Assert.Equal(100f - 30 * Time.deltaTime * 100 * 4 / 60, stats.Health.CurrentValue, 2);
            PlayerScene.Head(player).UnderWater(false);
            Frames(30);
            Assert.True(stats.O2Level.CurrentValue > 0f);
        }

        [Fact]
        public void LowHealthRecoversWithMedicalSkill() {
            var stats = player.PlayerStatsController;
            // With 100 medical points, health at 30 recovers 10 per second, e.g. 36 after 0.6 s.
            stats.Skills.Medical.AddPoints(100f);
            stats.Health.CurrentValue = 30f;
            Frames(30);
            Assert.Equal(30f + 30 * Time.deltaTime * 10, stats.Health.CurrentValue, 2);
        }

        [Fact]
        public void HungerAtZeroDrainsHealthAndDamageShakeIsUndone() {
            var stats = player.PlayerStatsController;
            // Zero hunger drains health by 100 × 0.1 / 60 per second, so 0.6 s takes 0.1 and
            // leaves 99.9.
            stats.Hunger.CurrentValue = 0f;
            Frames(30);
            Assert.Equal(100f - 30 * Time.deltaTime * 100 * 0.1f / 60, stats.Health.CurrentValue, 3);

            // The damage shake must return the camera to the rotation set before it, within 0.01
            // degrees per axis by Vector3Comparer.
            var camera = player.PlayerCameraFxController.PlayerCamera.transform;
            camera.localRotation = Quaternion.Euler(20f, 10f, 0f);
            player.MakeDamage(5f);
            Frames(20);
            Assert.Equal(new Vector3(20f, 10f, 0f), camera.localEulerAngles, new Vector3Comparer(0.01f));
        }

        [Fact]
        public void FallFasterThanOneGravityStepHurtsOnLanding() {
            player.transform.position += Vector3.up * 20f;   // lands after about 1.3 s
            // Health must still be full after 30 frames of falling and below full 15 frames later.
            Frames(30);
            Assert.Equal(100f, player.PlayerStatsController.Health.CurrentValue);
            Frames(15);
            Assert.True(player.PlayerStatsController.Health.CurrentValue < 100f);
        }

        // ---- respawn ----

        [Fact]
        public void OptionsRespawnMovesPlayerAndWaits120Seconds() {
            // Respawn from the options dialog must bring the player to (100, 100) in x and z and
            // close the dialog within one frame.
            player.transform.position = new Vector3(5f, 5f, 5f);
            UICamera.Click(hud.OptionsButton);
            var options = OpenDialog<UiIngameOptionsView>();
            UICamera.Click(options.RespawnButton);
            Frames(1);
            Assert.Equal(new Vector2(100f, 100f), new Vector2(player.transform.position.x, player.transform.position.z));
            Assert.Null(OpenDialog<UiIngameOptionsView>());

            // A direct Respawn right after the first must leave the player where it was set.
            player.transform.position = new Vector3(5f, 5f, 5f);
            movement.RespawnController.Respawn();
            Assert.Equal(new Vector3(5f, 5f, 5f), player.transform.position);
        }

        [Fact]
        public void RespawnNowCosts150CoinsAndRevives() {
            var stats = player.PlayerStatsController;
            player.MakeDamage(200f);
            Assert.True(RunUntil(() => OpenDialog<UiDeadView>() != null, 5f));
            var dead = OpenDialog<UiDeadView>();

            // This click comes before any money is written, and the player must stay dead.
            UICamera.Click(dead.RespawnNowButton);
            Assert.True(stats.IsDead);

            // With 200 written, respawning costs 150, leaving 50 coins, and revives at 50 health
            // with the plain HUD back.
            game.GameMoney.WriteMoney(200, 200);
            UICamera.Click(dead.RespawnNowButton);
            Assert.False(stats.IsDead);
            Assert.Equal(50, game.GameMoney.GetMoneyAmount());
            Assert.Equal(50f, stats.Health.CurrentValue);
            Assert.Equal("HUD_Simple", hud.ScreenMode);
        }

        // ---- sleep ----

        [Fact]
        public void FullInfectionPutsPlayerToSleepAndLowerWakesHim() {
            var stats = player.PlayerStatsController;
            // Infection at 100 must put the player to sleep within one frame: movement locked,
            // sleep dialog open, sleep HUD mode and quick slots hidden.
            stats.Infection.CurrentValue = 100f;
            Frames(1);
            Assert.True(stats.IsSleeping);
            Assert.True(movement.Locked);
            Assert.NotNull(OpenDialog<UiSleepView>());
            Assert.Equal("HUD_Sleep", hud.ScreenMode);
            Assert.False(hud.QuickSlotsPanel.gameObject.activeSelf);
            UICamera.Click(OpenDialog<UiSleepView>().CloseWindowButton);   // not wired: the dialog stays
            Frames(1);
            Assert.NotNull(OpenDialog<UiSleepView>());

            // Dropping infection to 90 must wake the player within two frames and restore the
            // plain HUD and quick slots.
            stats.Infection.CurrentValue = 90f;
            Frames(2);
            Assert.False(stats.IsSleeping);
            Assert.Null(OpenDialog<UiSleepView>());
            Assert.Equal("HUD_Simple", hud.ScreenMode);
            Assert.True(hud.QuickSlotsPanel.gameObject.activeSelf);
        }

        [Fact]
        public void SleepDialogSaveAndExitSavesAndLeavesForTheMenuClosingOnce() {
            player.PlayerStatsController.Infection.CurrentValue = 100f;
            Frames(1);
            // The main menu scene must be active one frame after the click, and the log must hold
            // no missing-dialog warning.
            UICamera.Click(OpenDialog<UiSleepView>().SaveAndExitButton);
            Frames(1);
            Assert.Equal("MainMenuSceneNew", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(log, l => l.Contains("Dialog window closed and missing"));
        }

        // ---- consume ----

        [Fact]
        public void QuickSlotTapDrinksWaterAndReturnsEmptyBottle() {
            var stats = player.PlayerStatsController;
            // One bottle raises thirst from 50 to 80. Each tap drinks one of the two bottles and
            // adds one empty_bottle; after the second the slot's ItemHolder is null and two
            // empties are held.
            stats.Thirst.CurrentValue = 50f;
            var slot = PlayerScene.PutInQuickSlot(player, hud, "water_bottle", 2);
            int amount = slot.ItemHolder.Amount;
            UICamera.Click(slot.gameObject);
            Assert.Equal(80f, stats.Thirst.CurrentValue, 3);
            Assert.Equal(amount - 1, slot.ItemHolder.Amount);
            Assert.Equal(1, player.InventoryController.PlayerInventory.GetAmountResourceByName("empty_bottle"));
            UICamera.Click(slot.gameObject);
            Assert.Null(slot.ItemHolder);
            Assert.Equal(2, player.InventoryController.PlayerInventory.GetAmountResourceByName("empty_bottle"));
        }

        // ---- skills ----

        [Fact]
        public void MedicineRaisesMedicalSkill() {
            var slot = PlayerScene.PutInQuickSlot(player, hud, "antidote", 1);
            UICamera.Click(slot.gameObject);
            // One antidote must raise medical skill by 10 × 0.05 = 0.5.
            Assert.Equal(10f * 0.05f, player.PlayerStatsController.Skills.Medical.CurrentValue, 3);
        }
    }

    /// <summary>
    /// Compares Euler angles axis by axis within a tolerance, counting angles a whole turn apart as
    /// equal.
    /// </summary>
    class Vector3Comparer : IEqualityComparer<Vector3> {
        readonly float tolerance;
        public Vector3Comparer(float tolerance) { this.tolerance = tolerance; }
        /// <summary>
        /// Shortest angle between a and b in degrees. C# % keeps the sign of a - b, so adding 540
        /// makes the value positive before the second % 360. Example: a = 350, b = 10 gives 340,
        /// then 880 % 360 = 160, minus 180 is -20, so the difference is 20.
        /// </summary>
        static float Diff(float a, float b) => System.Math.Abs(((a - b) % 360f + 540f) % 360f - 180f);
        public bool Equals(Vector3 a, Vector3 b) => Diff(a.x, b.x) < tolerance && Diff(a.y, b.y) < tolerance && Diff(a.z, b.z) < tolerance;
        /// <summary>
        /// A constant hash puts vectors that are equal within tolerance in the same bucket, since
        /// their components can all differ slightly.
        /// </summary>
        public int GetHashCode(Vector3 v) => 0;
    }
}
