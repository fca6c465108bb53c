/*
 * Extension method that turns an achievement name string into its AchievementType through a fixed
 * lookup table of eleven entries.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models
{
  static class AchievementTypeMap
  {
    private static readonly Dictionary<string, AchievementType> Map = new Dictionary<string, AchievementType>
    {
      {"BeginnerHunter", AchievementType.BeginnerHunter},
      {"Hunter", AchievementType.Hunter},
      {"ProfessionalHunter", AchievementType.ProfessionalHunter},
      {"Miner", AchievementType.Miner},
      {"Firemage", AchievementType.Firemage},
      {"Lumberjack", AchievementType.Lumberjack},
      {"Watermage", AchievementType.Watermage},
      {"Workman", AchievementType.Workman},
      {"Bowman", AchievementType.Bowman},
      {"Richman", AchievementType.Richman},
      {"RabbitLover", AchievementType.RabbitLover}
    };

    public static AchievementType ToAchievementType(this string value)
    {
      // The dictionary indexer throws KeyNotFoundException for an unknown or differently cased
      // name and ArgumentNullException for null. There is no fallback value.
      return Map[value];
    }
  }
}
