namespace Assets.Scripts.Models.PlayerStats
{
	/// <summary>
	/// Warning level of a changing stat; Normal is the starting state.
	/// </summary>
	public enum PlayerStatState
	{
		Normal,
		Low,
		Zero
	}
}
