/*
 * Bounds of stat points for one level; a value belongs when above MinPointsValue and at most
 * MaxPointsValue.
 */
namespace Assets.Scripts.Models.PlayerStats
{
	public class StatLevel
	{
		public int LevelId;

		public float MinPointsValue;

		public float MaxPointsValue;

		public float PointsCount;

		/// <summary>
		/// With Min 10 and Max 20, 10 returns false and 20 returns true.
		/// </summary>
		public bool IsValueInLevel(float pointsValue)
		{
			return pointsValue > this.MinPointsValue && pointsValue <= this.MaxPointsValue;
		}
	}
}
