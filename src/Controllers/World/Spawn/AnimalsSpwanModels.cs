/*
 * Plain data holders for animal spawning. One is a serializable entry that pairs an animal type
 * with an amount and a chance. The other is a runtime record of one spawn point, holding its zone,
 * type, position and killed and enabled flags.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Spawn
{
	[Serializable]
	public class SerializedAnimalSpawnObject
	{
        #region Public Fields and Properties

        public AnimalType SpawnableAnimal;

	    public int Amount;

		public float Chance;

        #endregion Public Fields and Properties
    }


    /// <summary>
    /// Represents current animal position. 
    /// Contains informationabout position, type of animal, spawner etc
    /// </summary>
    public class AnimalSpawnPlacer
	{
        #region Public Fields and Properties

        public AnimalsSpawnZone SpawnZone;

		public Vector3 Position;

		public AnimalType AnimalToSpawn;

		public bool IsKilled;

		public bool IsEnabled;

        #endregion Public Fields and Properties
    }
}
