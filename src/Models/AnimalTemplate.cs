/*
 * Builds one animal's stats from a JSON object. Names, the prefab and sound keys are read as
 * strings, health, attack and speeds as floats, and drop rewards come from the "items" array.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Spawn;

namespace Assets.Scripts.Models
{
    public class AnimalTemplate
    {
        public AnimalTemplate (JSONObject json)
        {
			// A missing string field becomes empty and a missing numeric field becomes zero,
			// through the helper's default argument.
			AnimalName = Tools.WorkWithFiles.MyJsonHelper.GetStringField(json, "animal_name", string.Empty);
			AnimalNameLocalized = Tools.WorkWithFiles.MyJsonHelper.GetStringField(json, "animal_name_localized", string.Empty);
			AnimalPrefab = Tools.WorkWithFiles.MyJsonHelper.GetStringField(json, "animal_prefab", string.Empty);
			AttackSound = Tools.WorkWithFiles.MyJsonHelper.GetStringField(json, "sound_attack", string.Empty);
			DeadSound = Tools.WorkWithFiles.MyJsonHelper.GetStringField(json, "sound_dead", string.Empty);
			HealthPoints = Tools.WorkWithFiles.MyJsonHelper.GetFloatField(json, "points_health", 0);
			AttackPoints = Tools.WorkWithFiles.MyJsonHelper.GetFloatField(json, "points_attack", 0);
			WalkSpeed = Tools.WorkWithFiles.MyJsonHelper.GetFloatField(json, "speed_walk", 0);
			RunSpeed = Tools.WorkWithFiles.MyJsonHelper.GetFloatField(json, "speed_run", 0);

			// Unlike the fields above, "items" has no fallback, so the template depends on it
			// being present. Each element becomes one ItemRewardModel, kept in input order.
			var jsonItemsArray = json["items"];

            DeadReward = new List<ItemRewardModel>();
            foreach (var itm in jsonItemsArray.list)
                DeadReward.Add(new ItemRewardModel(itm));
        }


		#region propeties

		public string AnimalName { get; set; }

		public string AnimalNameLocalized { get; set; }

		public string AnimalPrefab { get; set; }

		public string AttackSound { get; set; }

		public string DeadSound { get; set; }

		public float HealthPoints { get; set; }

		public float AttackPoints { get; set; }

		public float WalkSpeed { get; set; }

		public float RunSpeed { get; set; }

		public List<ItemRewardModel>  DeadReward { get; set; }

		#endregion propeties
	}
}
