/*
 * Keeps two lists of blueprint names, base and learned, both starting empty. The setters store the
 * caller's list itself, so later changes to that list show here.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.CharacterModelData
{
	public class CharacterBlueprintsData
	{
		public CharacterBlueprintsData()
		{
			BaseBlueprints = new List<string>();
			LearnedBlueprints = new List<string>();
		}

		public List<string> BaseBlueprints { get; private set; }
		public List<string> LearnedBlueprints { get; private set; }

		public void SetBaseBlueprints(List<string> blueprints) => BaseBlueprints = blueprints;
		public void SetLearnedBlueprints(List<string> blueprints) => LearnedBlueprints = blueprints;

		public void AddLearnedBlueprint(string blueprintName)
		{
			// If LearnedBlueprints has been set to null, this call does nothing instead of
			// throwing.
			if(LearnedBlueprints != null)
				LearnedBlueprints.Add(blueprintName);
		}
	}
}
