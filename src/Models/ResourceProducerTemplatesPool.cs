/*
 * Maps each resource producer type to a template name and looks up the producer template under
 * that name in ModelsData.ProducerTemplates. Init must run before GetTemplate, because the name
 * table is only created there.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;

namespace Assets.Scripts.Models
{
	public class ResourceProducerTemplatesPool
	{
		private Dictionary<ResourceProducerType, string> _templateNames;

		public void Init()
		{
			FillNames();
		}

		private void FillNames()
		{
			// Each call builds a new table, replacing any earlier one.
			_templateNames = new Dictionary<ResourceProducerType, string>();
			_templateNames[ResourceProducerType.Tree] = "tree";
			_templateNames[ResourceProducerType.WoodLogs] = "wood_logs";
			_templateNames[ResourceProducerType.Stone] = "stone";
			_templateNames[ResourceProducerType.SandStone] = "sand_stone";
			_templateNames[ResourceProducerType.MetalOreStone] = "metal_ore_stone";
			_templateNames[ResourceProducerType.SulfurOreStone] = "sulfur_ore_stone";
			_templateNames[ResourceProducerType.ClayStone] = "clay_stone";
		}

		public ProducerTemplate GetTemplate(ResourceProducerType resourceProducerType)
		{
			// A type missing from the name table makes the dictionary indexer throw
			// KeyNotFoundException.
			return ModelsData.ProducerTemplates[_templateNames[resourceProducerType]];
		}
	}
}
