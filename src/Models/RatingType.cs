/*
 * Kinds of player rating, each a separate member of this enum.
 */
namespace Assets.Scripts.Models
{
    public enum RatingType
    {
        DaysOnTheIsland,
        BestHunter,
        BestMiner,
        BestWalker,
        SkyscraperOwner,
        BestFarmer,
        BestDriver
    }
}
