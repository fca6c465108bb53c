/*
 * Names the game's stages: core scene, main menu, intro, initialized level.
 */
namespace Assets.Scripts.Controllers
{
    public enum GameState
    {
        CoreScene,
        MainMenu,
        IntroScene,
        LevelInitialized
    }
}
