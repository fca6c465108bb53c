/*
 * Writes "V" followed by GameVersionInfo.CurrentVersion into the label once, at Start.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.LoadingUi
{
    public class UiGameVersionLabel : MonoBehaviour {

        public UILabel VersionLabel;

        private void Start()
        {
             VersionLabel.text = "V" + GameVersionInfo.CurrentVersion;
        }
    }
}
