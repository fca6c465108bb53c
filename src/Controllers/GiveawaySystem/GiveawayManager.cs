/*
 * Builds daily bonus models from the DailyBonus reference JSON and sets a flag saying whether any
 * bonus is still untaken. The constructor parses the reference once into a dictionary.
 * CheckDailyBonus rebuilds the model list from that dictionary on each call, passing each model
 * the time since first launch and the stored taken-bonus string.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Controllers.GiveawaySystem
{
	public class GiveawayManager
	{
		public List<DailyBonusModel> DailyBonusesModels;
		public bool DailyBonusAvailable = false;
		private GameManager _gameManager;
		private Dictionary<string, JSONObject> _bonusDict;

		public GiveawayManager(GameManager gameManager)
		{
			_gameManager = gameManager;
			var jDaily = new JSONObject(_gameManager.ReferencesManager.GetReference(ReferencesNames.DailyBonus));
			_bonusDict = MyJsonHelper.ConvertToDictStringObject(jDaily);
			DailyBonusesModels = new List<DailyBonusModel>();
		}

		public void CheckDailyBonus()
		{
			// A null span means the time since first launch is unknown, so both the models and the
			// flag keep their previous values.
			var elapsedFromFirstLaunch = ServerTimeManager.GetTimeSpanFromFirstLaunch();
			if (!elapsedFromFirstLaunch.HasValue)
				return;

			// Outside the one-to-five-day window, with both ends inclusive, nothing is rebuilt and
			// DailyBonusAvailable keeps its last value.
			if (elapsedFromFirstLaunch >= TimeSpan.FromDays(1) && elapsedFromFirstLaunch <= TimeSpan.FromDays(5))
			{
				var strTakenDailyBonus = string.Empty;
				if (PlayerPrefs.HasKey("TakedDailyBonus"))
					strTakenDailyBonus = PlayerPrefs.GetString("TakedDailyBonus");

				// Clearing first stops repeated calls from piling up duplicate models.
				DailyBonusesModels.Clear();
				foreach (var x in _bonusDict)
				{
					DailyBonusesModels.Add(new DailyBonusModel(x.Value, elapsedFromFirstLaunch, strTakenDailyBonus));
				}

				var playerHaveAllBonuses = true;
				foreach (var daily in DailyBonusesModels)
				{
					if (daily.State != DailyBonusState.Taked)
					{
						playerHaveAllBonuses = false;
						break;
					}
				}

				// Example: with three models and one of them not Taked, the flag becomes true. If
				// all are taken, or the dictionary is empty, it becomes false.
				DailyBonusAvailable = !playerHaveAllBonuses;
			}
		}
	}
}
