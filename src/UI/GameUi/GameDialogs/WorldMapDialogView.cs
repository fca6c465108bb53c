/*
 * Shows a world map dialog for travelling between three islands. OnInitialize wires the three
 * island buttons and a close button, localizes the island labels and places the position marker
 * over the island that matches LevelManager.SelectedScene. A click on an island first saves the
 * game. If travel is allowed and the island is not the current scene, it then shows the loader
 * screen, passes the scene name to SaveLoadManager.TravelToScene and closes the dialog. Otherwise
 * it opens a warning dialog instead.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.PlayerStats;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class WorldMapDialogView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;

        public GameObject PlayerPositionMarker;

        public GameObject MainIsland;
        public UILabel MainIslandLabel;

        public GameObject HarborIsland;
        public UILabel HarborIslandLabel;

        public GameObject LootIsland;
        public UILabel LootIslandLabel;

        private Dictionary<ItemBase, int> _travelPrice;
        private Dictionary<ItemBase, int> _travelPriceAlt;

        #region Overrides of UiBaseDialogView

        protected override void OnInitialize()
        {
            

            // Handlers are added with +=, and all three islands share OnIslandClicked, which tells
            // them apart by comparing the clicked GameObject.
            UIEventListener.Get(MainIsland).onClick += OnIslandClicked;
            UIEventListener.Get(HarborIsland).onClick += OnIslandClicked;
            UIEventListener.Get(LootIsland).onClick += OnIslandClicked;
            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;

            RefreshPosition();

            MainIslandLabel.text = Localization.Get("isl-MainIsland");
            HarborIslandLabel.text = Localization.Get("isl-HarborIsland");
            LootIslandLabel.text = Localization.Get("isl-LootIsland");

            RefreshPosition();


        }

        private void RefreshPosition()
        {
            // The MainIsland button belongs to the "FarmIsland" scene. Any scene name not listed
            // matches no case and leaves the marker where it was.
            switch (GameManager.LevelManager.SelectedScene)
            {
                case "FarmIsland":
                    {
                        PlayerPositionMarker.transform.localPosition = MainIsland.transform.localPosition;
                        break;
                    }
                case "HarborIsland":
                    {
                        PlayerPositionMarker.transform.localPosition = HarborIsland.transform.localPosition;
                        break;
                    }
                case "LootIsland":
                    {
                        PlayerPositionMarker.transform.localPosition = LootIsland.transform.localPosition;
                        break;
                    }
            }
        }

        private void OnIslandClicked(GameObject go)
        {
            // The save runs on every click, before CanTravel is checked. A click on the current
            // island or a refused trip still writes the save.
            GameManager.DataManager.SaveLoadManager.SaveGame();
            if (CanTravel())
            {
                var curScene = GetCurrentScene();
                // Clicking the island the player is already on matches no branch, so nothing loads
                // and the dialog stays open.
                if (go == MainIsland && curScene != "FarmIsland")
                {
                    LoadIsland("FarmIsland");
                    Close();
                }
                else if (go == HarborIsland && curScene != "HarborIsland")
                {
                    LoadIsland("HarborIsland");
                    Close();
                }
                else if (go == LootIsland && curScene != "LootIsland")
                {
                    LoadIsland("LootIsland");
                    Close();

                }
            }
            else
            {
                int needPart = 2;
                int needAssemble = 2;
                int needSpirits = 2;
                // The three placeholders of the localized format string are filled with 2, 2 and
                // 2. The result goes to the warning dialog under the "localizedText" key, next to
                // the "ui-warning" title key.
                string warningText = string.Format(Localization.Get("ui-you_need_to_have_to_travel"), needPart, needAssemble, needSpirits);
                var conf = new Dictionary<string, object>
                {
                    {"localizedText", warningText},
                    {"title", "ui-warning"}
                };

                GameManager.DisplayManager.ShowDialogView("WarningDialog", conf);
                Close();
            }
        }

        private string GetCurrentScene()
        {
            return GameManager.LevelManager.SelectedScene;
        }

        /// <summary>
        /// SelectedScene still names the island left when TravelToScene saves it; loading the
        /// destination sets it.
        /// </summary>
        private void LoadIsland(string islandName)
        {
            SaveLoadManager saveManager = GameManager.DataManager.SaveLoadManager;
            // The loader screen, with the user's name on it, is shown before TravelToScene is
            // called.
            GameManager.DisplayManager.LoaderScreen.Show();
            GameManager.DisplayManager.LoaderScreen.ShowPlayerId(GameManager.GameServerApi.User.UserName);
            saveManager.TravelToScene(islandName);
        }

        /// <summary>
        /// Returns true, so OnIslandClicked takes the travel branch.
        /// </summary>
        public bool CanTravel()
        {
            return true;
        }

        private void PayTravelPrice(Dictionary<ItemBase, int> price)
        {
        }

        private void OnCloseClicked(GameObject go)
        {
            Close();
        }

        #endregion
    }
}
