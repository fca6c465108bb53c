/*
 * Maps each animal type to its template key and fetches templates from the shared ModelsData
 * table. Init must run before GetTemplate, because the map is built there.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Controllers.World.Spawn;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// Represent all animals templates in the game
    /// </summary>
    public class AnimalTemplatesPool
    {
		private Dictionary<AnimalType, string> _templateNames;


		public void Init()
		{
			FillNames();
		}


		private void FillNames()
		{
			_templateNames = new Dictionary<AnimalType, string>();
			_templateNames[AnimalType.Bear]       = "bear";
			_templateNames[AnimalType.Boar]       = "boar";
			_templateNames[AnimalType.Deer]       = "deer";
			_templateNames[AnimalType.Rabbit]     = "rabbit";
			_templateNames[AnimalType.Wolf]       = "wolf";
			_templateNames[AnimalType.Fox]        = "fox";
			_templateNames[AnimalType.Zombie]     = "zombie";
		}
		
		public AnimalTemplate GetTemplate(AnimalType animalType)
		{
            // For example, Wolf looks up "wolf". A type missing from the map, or a key missing
            // from AnimalTemplates, throws KeyNotFoundException.
            return ModelsData.AnimalTemplates[_templateNames[animalType]];
        }
    }
}
