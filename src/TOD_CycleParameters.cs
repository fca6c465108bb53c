using System;
using UnityEngine;

/// <summary>
/// This class contains a set of time and date parameters.
/// </summary>
[Serializable]
public class TOD_CycleParameters
{
    /// <summary>
    /// Current hour of the day.
    /// </summary>
    [Tooltip("Current hour of the day.")]
    public float Hour = 12.0f;

    /// <summary>
    /// Current day of the month.
    /// </summary>
    [Tooltip("Current day of the month.")]
    public int Day = 15;

    /// <summary>
    /// Current month of the year.
    /// </summary>
    [Tooltip("Current month of the year.")]
    public int Month = 6;

    /// <summary>
    /// Current year.
    /// </summary>
    [Tooltip("Current year.")]
    [TOD_Range(1.0f, 9999.0f)]
    public int Year = 2000;

    /// <summary>
    /// Construct this class and initialize some values.
    /// </summary>
    public TOD_CycleParameters()
    {

    }

    /// <summary>
    /// Get/set the parameters as a .NET DateTime.
    /// </summary>
    public DateTime DateTime
    {
        get
        {
            // Starts from tick zero, 1 January of year 1 in UTC, so every field is one-based: Year
            // 1, Month 1 and Day 1 add nothing. A Year of 0 or a result past year 9999 makes
            // AddYears throw.
            DateTime minTime = new DateTime(0, DateTimeKind.Utc);
            // Offsets roll over, so Day 31 with Month 6 lands on the first of month 7, and Month
            // 13 lands in January of the next year.
            return minTime.AddYears(Year - 1).AddMonths(Month - 1).AddDays(Day - 1).AddHours(Hour);
        }
        set
        {
            Year = value.Year;
            Month = value.Month;
            Day = value.Day;
            // Minutes, seconds and milliseconds fold into a fractional hour, so 13:30:00 becomes
            // 13.5.
            Hour = value.Hour + value.Minute / 60.0f + value.Second / 3600.0f + value.Millisecond / 3600000.0f;
        }
    }

    /// <summary>
    /// Get/set the parameters as .NET ticks. One tick equals 100 nanoseconds.
    /// </summary>
    public long Ticks
    {
        get
        {
            return DateTime.Ticks;
        }
        set
        {
            // Ticks are always read as UTC, matching the getter.
            DateTime = new DateTime(value, DateTimeKind.Utc);
        }
    }
}
