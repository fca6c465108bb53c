/*
 * Gives gameplay code one place to update parts of the gameplay screen's HUD. Init must run while
 * that screen is current: GameScreenView comes from an as-cast, so it is null otherwise and every
 * method below would fail. Only the central info text goes through the word table.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.BaseBuildings;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using UnityEngine;
 
namespace Assets.Scripts.UI.GameUi.HUD {
    public class PlayerUiController : MonoBehaviour {
        public GamePlayScreenView GameScreenView { get; private set; }

        private GameManager _gameManager;

        public void Init(GameManager gameManager) {
            _gameManager = gameManager;
            GameScreenView = _gameManager.DisplayManager.GetCurrentScreenView() as GamePlayScreenView;
        }

        /// <summary>
        /// Rebuilds the table on each call and matches only the whole string, case-sensitively.
        /// "Wood" becomes its Chinese label, but "wood" or "Wood Box" come back unchanged. A null
        /// argument makes ContainsKey throw.
        /// </summary>
        public static string getReplaceStr(string src_str)
        {
            var replaceText = new System.Collections.Generic.Dictionary<string, string>();
            replaceText.Add("Wood", "木头");
            replaceText.Add("Stone", "石头");
            replaceText.Add("Meat", "肉");
            replaceText.Add("WoodLogs", "原木");
            replaceText.Add("Tree", "树");
            replaceText.Add("SulfurOreStone", "硫矿石");
            replaceText.Add("SandStone", "砂岩");
            replaceText.Add("MetalOreStone", "金属矿石");
            replaceText.Add("ClayStone", "粘土岩");
            replaceText.Add("Loot", "翻找");
            replaceText.Add("Air Drop", "空投");
            replaceText.Add("Box", "箱");
            replaceText.Add("Bear", "熊");
            replaceText.Add("Boar", "野猪");
            replaceText.Add("Deer", "鹿");
            replaceText.Add("Fox", "狐狸");
            replaceText.Add("Rabbit", "兔子");
            replaceText.Add("Wolf", "狼");
            replaceText.Add("Zombie", "丧尸");

            if (replaceText.ContainsKey(src_str))
            {
                return replaceText[src_str];
            }
            else
                return src_str;
        }
        /// <summary>
        /// A text that exactly equals a table key, such as "Zombie", is shown as its Chinese label;
        /// anything else is shown as given.
        /// </summary>
        public void SetCenterInfoText(string textStr) => GameScreenView.ScreenCenter.CentralInfoLabel.text = getReplaceStr(textStr);

        /// <summary>
        /// Text is shown only while the log object is active in the hierarchy; otherwise it is
        /// dropped, not kept for later.
        /// </summary>
        public void ShowLogText(string textStr) {
            if (GameScreenView.ScreenCenter.InfoLog.gameObject.activeInHierarchy)
                GameScreenView.ScreenCenter.InfoLog.ShowText(textStr);
        }

        public void ShowItemAddedText(ItemHolder itemHolderAdded) => GameScreenView.ResourceIncomeWidget.SetItem(itemHolderAdded);

        public void ShowBaseBuildingInfo(BaseBuilding building) => GameScreenView.BaseBuildingStateInfoView.RefreshBuildingState(building);

        /// <summary>
        /// True enables the construction help buttons and false disables them.
        /// </summary>
        public void EnableConstructionHelpButtons(bool enableButtons) {
            if (enableButtons)
                GameScreenView.ConstructionButtons.Enable();
            else
                GameScreenView.ConstructionButtons.Disable();
        }

        public void ShowDamageEffect()  => GameScreenView.UiScreenEffects.ShowDamageEffect();

        public void UpdateGetItemButton(ItemBase item) => GameScreenView.ActionButtons.UpdateGetItemButton(item);

        public void EnableWorkbenchMarker(bool needEnable) => GameScreenView.CraftViewHud.WorkbenchMarker.SetActive(needEnable);

        public void EnableNoConstructionMarker(bool needEnable) => GameScreenView.NoConstructionGo.SetActive(needEnable);
    }
}
