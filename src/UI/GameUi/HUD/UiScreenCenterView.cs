/*
 * Groups references to the screen-centre HUD parts: the info log, the crosshair and the central
 * label.
 */
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiScreenCenterView : UiBaseWidget
    {
        public InfoLogTextController InfoLog;
        public UISprite Crosshair;
        public UILabel CentralInfoLabel;
    }
}
