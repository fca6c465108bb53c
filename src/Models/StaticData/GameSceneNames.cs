/*
 * Holds scene names as compile-time constants, so each name is spelled in one place.
 */
namespace Assets.Scripts.Models.StaticData
{
    public class GameSceneNames
    {
        public const string CORE_SCENE_NAME = "";
        public const string MAIN_MENU_SCENE_NAME = "MainMenuSceneNew";
        public const string MAIN_ISLAND_SCENE_NAME = "FarmIsland";
        public const string INTRO_SCENE_NAME = "GameIntroScene";
    }
}
