using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;

namespace Assets.Scripts.UI.GameUi.Craft
{
    /// <summary>
    /// Progress bar and time left of the running craft in the craft panel. CraftDescriptionView
    /// enables it only while a craft runs.
    /// </summary>
    public class CraftDescriptionProgressView : UiBaseWidget
    {
        public UISprite ProgressFilledSprite;
        public UILabel TimeLeftLabel;

        protected override void OnUpdate(float timeDelta)
        {
            if (!IsEnabled())
                return;

            var currentCraft = GameManager.LevelManager.Player.CraftController.CurrentCraft;
            if (currentCraft != null)
            {
                ProgressFilledSprite.fillAmount = currentCraft.GetTotalProgress();
                TimeLeftLabel.text = GameHelper.GetLocalizedTimeSpan(currentCraft.GetRemainingTime());
            }
        }
    }
}
