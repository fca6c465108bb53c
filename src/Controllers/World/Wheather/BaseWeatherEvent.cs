/*
 * Runs one timed weather event that fades in, holds and fades out over a window of in-game day
 * time. Initialize must be called first: it caches the sky controller and rain objects from the
 * world's weather manager and converts the three phase lengths into day fractions. ManualUpdate is
 * then called with the current day time. It starts the event once when the window opens, passes a
 * 0–1 power to UpdateStateData on every call inside the window, and stops the event once after the
 * window ends.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Wheather {
    public class BaseWeatherEvent {
        public WeatherStatus Status;

        #region Weather objects
        protected GameObject RainObject;
        protected MeshParticleEmitter RainDropsEmitter;
        protected ParticleRenderer RainParticleRenderer;
        #endregion

        protected GameManager GameManager;
        protected WorldController WorldController;
        protected TOD_Sky SkyController;

        #region Event overall times
        protected float StartDayTime;
        protected float EndDayTime;
        #endregion

        #region Second level times
        protected float StartTime;
        protected float ProcessTime;
        protected float EndTime;
        #endregion

        #region Default clouds parameters
        protected const float DefaultCloudsBrightness = 1;
        protected const float DefaultCloudsCoverage = 0.1f;
        protected const float DefaultCloudsOpacity = 0.2f;
        protected const float DefaultCloudsSize = 3;
        #endregion

        public void Initialize(GameManager gameManager, float startDayTimeValue, int startInGameMinutes, int processInGameMinutes, int endInGameMinutes) {
            GameManager = gameManager;
            WorldController = gameManager.LevelManager.WorldController;
            SkyController = WorldController.WeatherManager.SkyController;

            RainDropsEmitter = WorldController.WeatherManager.RainDropsEmitter;
            RainParticleRenderer = WorldController.WeatherManager.RainParticleRenderer;
            RainObject = WorldController.WeatherManager.RainObject;

            StartDayTime = startDayTimeValue;
            // Dividing by 1440, the minutes in a day, puts phase lengths on the same day-fraction
            // scale as the day time values, so 60 minutes becomes about 0.0417.
            StartTime = startInGameMinutes / 1440f;
            ProcessTime = processInGameMinutes / 1440f;
            EndTime = endInGameMinutes / 1440f;
            
            // For example, a start of 0.5 with phases of 60, 120 and 60 minutes gives an end of
            // about 0.6667.
            EndDayTime = StartDayTime + StartTime + ProcessTime + EndTime;

            Status = WeatherStatus.None;
        }

        public virtual void ManualUpdate(float dayTimeValue) {
            if(dayTimeValue < StartDayTime) {
                return;
            }

            if(dayTimeValue > EndDayTime) {
                // The status check makes StopEvent run only once, and no more updates follow after
                // the window.
                if(Status != WeatherStatus.Stopped) {
                    StopEvent();
                }
                return;
            }

            // The base StartEvent leaves the None status, so an override must also change Status
            // or it is called again on every update.
            if(Status == WeatherStatus.None) {
                StartEvent();
            }

            var power = GetPower(dayTimeValue);
            UpdateStateData(power);
        }

        /// <summary>
        /// Power rises linearly from 0 to 1 during the start phase, stays at 1, then falls back to
        /// 0 over the end phase; a start phase of 0.04 with dt 0.02 gives 0.5.
        /// </summary>
        protected float GetPower(float dayTimeValue) {
            var dt = dayTimeValue - StartDayTime;
            if(dt < StartTime) {
                return dt / StartTime;
            }
            if(dt < StartTime + ProcessTime) {
                return 1;
            }
            return 1 - (dt - (StartTime + ProcessTime)) / EndTime;
        }
        
        protected virtual void UpdateStateData(float power) { }
        protected virtual void StartEvent() => Status = WeatherStatus.Starting;
        protected virtual void StopEvent() => Status = WeatherStatus.Stopped;
    }
}
