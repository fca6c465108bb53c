using Assets.Scripts.Controllers.World.Technics;

namespace Assets.Scripts.UI.GameUi.HUD
{
    /// <summary>
    /// Fuel gauge of the car being driven. Example: 15 of 60 litres fills a quarter and shows "15/60".
    /// </summary>
    public class UiCarGasWidget : UiBaseWidget
    {
        public UISprite GasFilledSprite;
        public UILabel GasLevelLabel;

        public void Refresh(OihCarController carController)
        {
            GasFilledSprite.fillAmount = carController.GasLevel / carController.MaxGasLevel;
            GasLevelLabel.text = (int)carController.GasLevel + "/" + (int)carController.MaxGasLevel;
        }
    }
}
