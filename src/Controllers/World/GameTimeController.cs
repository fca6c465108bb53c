/*
 * Runs a looping day/night clock and calendar. Each tick advances the cycle time, moves to the
 * next day after _fullCycleTime, and derives hours, minutes and temperature. On a new day,
 * UpdateDayData picks the month whose day range holds the current day, takes its name and
 * temperatures, and may queue a rain event through the GameManager passed to Initialize. Until
 * UpdateDayData first runs, the day and night temperatures are 0.
 */
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Controllers.World.Wheather;
using Assets.Scripts.Models.GameWorldData;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class GameTimeController : MonoBehaviour
    {
        private float _fullCycleTime = 1200f;
        private float _currentCycleTime = 130f;

        private int _currentDay = 122;

        public int Hours { get; private set; }
        public int Minutes { get; private set; }

        public int MonthDay { get; private set; }
        public string MonthName { get; private set; }

        public int CurrentTemp { get; private set; }

        private int _daysInYear = 365;

        private MonthData _currentMonthData;
        private float _dayTemp;
        private float _nightTemp;

        private GameManager _gameManager;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;

            _daysInYear = ModelsData.GameWorldData.DaysInYear;

            ServerTimeManager.SetFirstLaunchTime();
        }

        public void ManualUpdate(float deltaTime) => IncTime();
        public float GetDayNightCycleSmoothPercent() => _currentCycleTime / _fullCycleTime;

        private void IncTime()
        {
            _currentCycleTime += Time.deltaTime;

            if (_currentCycleTime > _fullCycleTime)
            {
                _currentCycleTime -= _fullCycleTime;
                _currentDay++;

                if (_currentDay > _daysInYear)
                    _currentDay = 0;

                UpdateDayData();
            }

            var floatTime = _currentCycleTime / _fullCycleTime;
            // At the start value of 130 out of 1200, the cycle is 0.1083 of a day, or 2.6 hours,
            // giving Hours 2 and Minutes floor(156 - 120) = 36.
            Hours = Mathf.FloorToInt(floatTime * 24);
            Minutes = Mathf.FloorToInt((floatTime * 24 * 60) - (Hours * 60));

            UpdateCurrentTemp();
        }

        public void UpdateDayData()
        {
            foreach (var monthData in ModelsData.GameWorldData.MonthsData)
                if (monthData.StartDay <= _currentDay && monthData.EndDay >= _currentDay)
                {
                    _currentMonthData = monthData;
                    MonthDay = _currentDay - _currentMonthData.StartDay + 1;
                    MonthName = monthData.Name;
                    _dayTemp = monthData.DayTemp;
                    _nightTemp = monthData.NightTemp;
                    // RainChance is read as a percentage and rolled against 0 to 100.
                    if (Random.Range(0f, 100f) < monthData.RainChance)
                    {
                        var normalRainWeather = new NormalRainWeatherEvent();
                        normalRainWeather.Initialize(_gameManager, Random.Range(0.1f, 0.6f), Random.Range(30, 60), Random.Range(120, 240), Random.Range(30, 60));
                        _gameManager.LevelManager.WorldController.WeatherManager.AddWeatherEvent(normalRainWeather);
                    }
                }
        }

        private void UpdateCurrentTemp()
        {
            // The weight is 0 mid-cycle and 1 at both ends, so the day temperature applies at 600
            // and the night one at 0 and 1200; at 300 the result is halfway between them.
            float normalized = Mathf.Abs((GetDayNightCycleSmoothPercent() - 0.5f) * 2f);
                CurrentTemp = (int) Mathf.Lerp(_dayTemp, _nightTemp, normalized);
        }

        public float GetCurrentCycleTime() => _currentCycleTime;
        public int GetCurrentGameDay() => _currentDay;
        public void SetCurrentGameDay(int day) => _currentDay = day;
        public void SetCurrentCycleTime(float time) => _currentCycleTime = time;

        public void AddRealTimeSeconds(int seconds)
        {
            // Day 122 at 1100 plus 300 seconds gives 122 + 1400/1200 = 123.167, so day 123 and
            // cycle time 200; the day wraps modulo _daysInYear.
            var currentFloatTime = _currentDay + (_currentCycleTime + seconds) / _fullCycleTime;
            _currentDay = Mathf.FloorToInt(currentFloatTime) % _daysInYear;
            _currentCycleTime = _fullCycleTime * (currentFloatTime % 1);
            UpdateDayData();
        }

        public float GetFullCycleTime() => _fullCycleTime;
    }
}
