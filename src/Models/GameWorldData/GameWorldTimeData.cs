// Reads Resources/References/WorldTimeData.json, shaped:
// {"DaysInYear": 365, "Months": [{"Name": "January", "StartDay": 0, "EndDay": 30, "DayTemp": 20, "NightTemp": 10, "RainChance": 30}, ...]}
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.GameWorldData
{
    /// <summary>
    /// The calendar: days in a year and the months that cover them.
    /// </summary>
    public class GameWorldTimeData
    {
        public int DaysInYear;

        public List<MonthData> MonthsData = new List<MonthData>();

        public GameWorldTimeData(JSONObject json)
        {
            DaysInYear = MyJsonHelper.GetIntField(json, "DaysInYear", 365);
            if (json.HasField("Months"))
                foreach (var monthJson in json["Months"].list)
                    MonthsData.Add(new MonthData(monthJson));
        }
    }
}
