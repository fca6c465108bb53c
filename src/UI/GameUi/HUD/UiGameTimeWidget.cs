/*
 * Shows the in-game time as hours and zero-padded minutes, so 7 hours and 5 minutes appear as "7 :
 * 05".
 */
using Assets.Scripts.Controllers.World;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiGameTimeWidget : UiBaseWidget
    {
        /// <summary>
        /// метка в современном формате времени;
        /// </summary>
        public UILabel TimeLabel;

        private GameTimeController _gameTime;

        // доступ к часам.
        private void Update()
        {
            // Refreshes every frame while Root is active in the hierarchy.
            if (Root.activeInHierarchy) Refresh();
        }

        // вывод игрового времени в формате 0 : 00
        public void Refresh()
        {
            // The time controller is fetched lazily once the level and world exist; the call that
            // finds it only caches it, so the label first changes on the next frame.
            if (_gameTime != null)
                TimeLabel.text = _gameTime.Hours + " : " + (_gameTime.Minutes < 10 ? "0" : string.Empty) + _gameTime.Minutes;
            else if (GameManager.LevelManager != null && GameManager.LevelManager.WorldController != null)
                _gameTime = GameManager.LevelManager.WorldController.GameTimeController;
        }

    }
}
