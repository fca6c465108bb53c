/*
 * Briefly shows a building's name and its construction progress bar, and hides itself two seconds
 * after the last refresh.
 */
using Assets.Scripts.Controllers.World.BaseBuildings;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiBaseBuildingStateInfo : UiBaseWidget
    {
        public UILabel BuildingNameLabel;
        public UISprite ConstructionProgressFilledSprite;

        private float _showTime;


        protected override void OnInitialize()
        {
            Disable();
        }

        public void RefreshBuildingState(BaseBuilding building)
        {
            BuildingNameLabel.text = building.name;
            ConstructionProgressFilledSprite.fillAmount = building.GetConstructionProgress();

            // Each refresh restarts the two-second window, so repeated calls keep the widget
            // visible.
            _showTime = 2;
            Enable();
        }


        protected override void OnUpdate(float timeDelta)
        {
            if (_showTime > 0) _showTime -= timeDelta;
            else if (Root.activeSelf) Disable();
        }
    }
}
