using System;
using Assets.Scripts.Controllers.World.Base;

namespace Assets.Scripts.Controllers.World.Spawn
{
	/// <summary>
	/// Inspector entry of a world item spawn list: Amount tries, each passing with Chance percent.
	/// WorldItemToSpawn is the item's prefab; its ItemType names the item.
	/// </summary>
	[Serializable]
	public class SerializedWorldItemSpawnType
	{
		public WorldItem WorldItemToSpawn;

		public int Amount;

		public float Chance;
	}
}
