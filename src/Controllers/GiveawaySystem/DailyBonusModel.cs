// One entry of Resources/References/DailyBonus.json, shaped:
// {"day_1": {"Day": 1, "Gift": 10}, "day_2": {"Day": 2, "Gift": 20}, ...}
using System;
using System.Linq;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Controllers.GiveawaySystem
{
	/// <summary>
	/// One bonus day. Taked when its Day is in the "1|2|..." taken list, Now when it is the
	/// current day (whole days since first launch), otherwise NotYet.
	/// </summary>
	public class DailyBonusModel
	{
		public int Day { get; private set; }
		public int Gift { get; private set; }
		public DailyBonusState State { get; set; }

		public DailyBonusModel(JSONObject json, TimeSpan? elapsedFromFirstLaunch, string takenDays)
		{
			Day = MyJsonHelper.GetIntField(json, "Day");
			Gift = MyJsonHelper.GetIntField(json, "Gift");

			if (!string.IsNullOrEmpty(takenDays) && takenDays.Split('|').Contains(Day.ToString()))
				State = DailyBonusState.Taked;
			else if (elapsedFromFirstLaunch.HasValue && (int)elapsedFromFirstLaunch.Value.TotalDays == Day)
				State = DailyBonusState.Now;
			else
				State = DailyBonusState.NotYet;
		}
	}
}
