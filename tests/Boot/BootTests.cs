/*
 * Boots the game once and checks that it lands in the main menu state and scene, with a logged-in
 * server user and model data loaded.
 */
using Assets.Scripts.Controllers;
using Tests.Support;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Boot {
    public class BootTests : EngineTest {
        [Fact]
        public void BootReachesMainMenuWithLoggedInUser() {
            GameManager game = BootToMainMenu();
            Assert.Equal(GameState.MainMenu, game.CurrentGameState);
            Assert.Equal("MainMenuSceneNew", SceneManager.GetActiveScene().name);
            Assert.True(game.GameServerApi.User.IsLoggedIn);
            Assert.NotNull(game.DataManager.ModelsData);
        }
    }
}
