using System;
using Assets.Scripts.Models;

namespace Assets.Scripts.Controllers.World.Spawn
{
	/// <summary>
	/// Inspector entry of a resource producer spawn list: Amount tries, each passing with Chance
	/// percent.
	/// </summary>
	[Serializable]
	public class SerializedResourceProducerSpawnType
	{
		public ResourceProducerType ResourceProducerPlacerType;

		public int Amount;

		public float Chance;
	}
}
