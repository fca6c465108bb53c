/*
 * One compile-time constant for the game version; referencing code inlines its value.
 */
namespace Assets.Scripts.Controllers
{
    public static class GameVersionInfo
    {
        public const string CurrentVersion = "1.0";
    }
}
