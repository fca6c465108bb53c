using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.GameWorldData
{
    /// <summary>
    /// One month of the calendar: days StartDay..EndDay (both included), day and night
    /// temperatures and the rain chance in percent (0 to 100).
    /// </summary>
    public class MonthData
    {
        public string Name;
        public int StartDay;
        public int EndDay;
        public float DayTemp;
        public float NightTemp;
        public float RainChance;

        public MonthData(JSONObject json)
        {
            Name = MyJsonHelper.GetStringField(json, "Name");
            StartDay = MyJsonHelper.GetIntField(json, "StartDay");
            EndDay = MyJsonHelper.GetIntField(json, "EndDay");
            DayTemp = MyJsonHelper.GetFloatField(json, "DayTemp");
            NightTemp = MyJsonHelper.GetFloatField(json, "NightTemp");
            RainChance = MyJsonHelper.GetFloatField(json, "RainChance");
        }
    }
}
