using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;

namespace Assets.Scripts.UI.GameUi.Craft
{
    /// <summary>
    /// HUD view of the running craft: item icon, progress and time left. Root is shown only while
    /// a craft runs.
    /// </summary>
    public class CraftProgressWidget : UiBaseWidget
    {
        public UISprite ItemIcon;
        public UISprite ProgressFilledSprite;
        public UILabel TimeLeftLabel;

        protected override void OnUpdate(float timeDelta)
        {
            var currentCraft = GameManager.LevelManager.Player.CraftController.CurrentCraft;
            if (currentCraft != null)
            {
                if (!IsEnabled())
                    Root.SetActive(true);

                ItemIcon.spriteName = currentCraft.Item.Icon;
                ProgressFilledSprite.fillAmount = currentCraft.GetTotalProgress();
                TimeLeftLabel.text = GameHelper.GetLocalizedTimeSpan(currentCraft.GetRemainingTime());
            }
            else if (IsEnabled())
                Root.SetActive(false);
        }
    }
}
