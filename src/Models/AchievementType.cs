/*
 * Achievements the player can earn; None, value zero, marks no achievement.
 */
namespace Assets.Scripts.Models
{
    public enum AchievementType
    {
        None,
        BeginnerHunter,
        Hunter,
        ProfessionalHunter,
        RabbitLover,
        Workman,
        Watermage,
        Firemage,
        Lumberjack,
        Miner,
        Bowman,
        Richman
    }
}
