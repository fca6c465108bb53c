/*
 * Runs a level's world clock directly. Each test sets the game day or the point in the day cycle
 * on GameTimeController, then runs a frame or adds real seconds. It reads back either the weather
 * event's status and the rain object, or the calendar fields and the temperature. The rain test
 * hooks the island build to create the rain emitter object that the weather event switches on and
 * off.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Wheather;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.World {
    using Level = Tests.Support.Level;

    /// <summary>The world clock (WorldController → GameTimeController, sky, weather) of a level.</summary>
    public class WorldClockTests : EngineTest {
        [Fact]
        public void RainEventPassesThroughItsPhasesAsTheClockRuns() {
            GameObject rain = null;   // the island's rain: its drops emitter's object
            // Assigned before StartNewGame, so the rain object exists once the island is built.
            Level.OnIslandBuilt = scene => rain = new GameObject("Rain").AddComponent<MeshParticleEmitter>().gameObject;
            GameManager game = Level.StartNewGame();
            WorldController world = game.LevelManager.WorldController;
            GameTimeController clock = world.GameTimeController;
            rain.SetActive(false);   // no shower yet

            // Starts at 0.5 of the day: 60 minutes ramp, 120 at full strength, 60 fading out (ends at 0.6667).
            clock.SetCurrentCycleTime(0.45f * clock.GetFullCycleTime());
            var weather = new NormalRainWeatherEvent();
            weather.Initialize(game, 0.5f, 60, 120, 60);
            world.WeatherManager.AddWeatherEvent(weather);

            // At 0.45 the clock is before the event's 0.5 start, so nothing is raining yet.
            EngineLoop.RunFrames(1);
            Assert.Equal(WeatherStatus.None, weather.Status);
            Assert.False(rain.activeSelf);

            // 0.02 of a day is about 29 minutes, inside the 60-minute ramp, so the event is
            // Starting and the rain object is on.
            clock.SetCurrentCycleTime(0.52f * clock.GetFullCycleTime());
            EngineLoop.RunFrames(1);
            Assert.Equal(WeatherStatus.Starting, weather.Status);
            Assert.True(rain.activeSelf);

            // Fading out, then over.
            clock.SetCurrentCycleTime(0.65f * clock.GetFullCycleTime());
            // 0.65 is 216 minutes in, within the last 60 (from 180 to 240), so the rain still
            // shows.
            EngineLoop.RunFrames(1);
            Assert.True(rain.activeSelf);
            // 0.7 is past the end at 0.6667, so the event stops; 0.7 × 24 = 16.8 reads as hour 16.
            clock.SetCurrentCycleTime(0.7f * clock.GetFullCycleTime());
            EngineLoop.RunFrames(1);
            Assert.Equal(WeatherStatus.Stopped, weather.Status);
            Assert.False(rain.activeSelf);
            Assert.Equal(16, clock.Hours);
        }

        [Fact]
        public void LastDayOfAMonthRollsIntoTheNextWithItsTemperatures() {
            GameManager game = Level.StartNewGame();
            GameTimeController clock = game.LevelManager.WorldController.GameTimeController;
            // Day 30, then just before the cycle's end, so one frame crosses into the next day.
            clock.SetCurrentGameDay(30);
            clock.SetCurrentCycleTime(clock.GetFullCycleTime() - 0.01f);
            EngineLoop.RunFrames(1);
            // The day after day 30 is 1 February in the asserted calendar, at hour 0 with the
            // night temperature of 22.
            Assert.Equal(31, clock.GetCurrentGameDay());
            Assert.Equal("February", clock.MonthName);
            Assert.Equal(1, clock.MonthDay);
            Assert.Equal(0, clock.Hours);
            Assert.Equal(22, clock.CurrentTemp);

            // Noon gives the day temperature, 06:00 the midpoint of day and night.
            clock.SetCurrentCycleTime(0.5f * clock.GetFullCycleTime());
            EngineLoop.RunFrames(1);
            Assert.Equal(12, clock.Hours);
            Assert.InRange(clock.CurrentTemp, 29, 30);
            clock.SetCurrentCycleTime(0.25f * clock.GetFullCycleTime());
            EngineLoop.RunFrames(1);
            // 26 is midway between 22 at midnight and the day temperature of about 30 at noon: (22
            // + 30) / 2 = 26.
            Assert.Equal(26, clock.CurrentTemp);
        }

        [Fact]
        public void OfflineSecondsAdvanceDayAndCycleAcrossTheYearEnd() {
            GameManager game = Level.StartNewGame();
            GameTimeController clock = game.LevelManager.WorldController.GameTimeController;
            clock.SetCurrentGameDay(364);
            // 600 + 1800 = 2400 seconds, and the asserted cycle time of 0 means this ends a cycle
            // exactly; the day after 364 is expected to be day 1, in January.
            clock.SetCurrentCycleTime(600f);
            clock.AddRealTimeSeconds(1800);
            Assert.Equal(1, clock.GetCurrentGameDay());
            Assert.Equal(0f, clock.GetCurrentCycleTime(), 2);
            Assert.Equal("January", clock.MonthName);
        }
    }
}
