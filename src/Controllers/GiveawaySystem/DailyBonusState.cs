/*
 * Status of one bonus day: upcoming, claimable today, or already taken.
 */
namespace Assets.Scripts.Controllers.GiveawaySystem
{
	public enum DailyBonusState
	{
		NotYet,
		Now,
		Taked
	}
}
