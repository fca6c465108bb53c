/*
 * Maps each ReferencesNames value to a text-asset name and keeps the loaded reference texts keyed
 * by that name. Initialize must run first, because it fills the name map and sets the local zip
 * path. The texts then come either from Resources in development mode or from a local zip archive.
 * GetReference turns an enum value into its name, then the name into its text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace Assets.Scripts.Controllers.MainManagers.GameReferences {
    public class ReferencesManager {
        /// <summary>
        /// Filled only in Initialize, so a second Initialize call would throw on the duplicate Add.
        /// Its values serve both as Resources file names and as keys of References.
        /// </summary>
        public readonly Dictionary<ReferencesNames, string> ReferenceName = new Dictionary<ReferencesNames, string> { };
        /// <summary>
        /// Keyed by reference name, not by enum. LoadLocalReferences replaces the whole dictionary,
        /// while development mode writes into it entry by entry.
        /// </summary>
        public Dictionary<string, string> References = new Dictionary<string, string>();
        public int BuildVersion = 5;
        public bool HaveSavedGameForDebug = false;
        private bool _developmentMode = true;
        public int RemoteRefVersion;
        public string LocalRefsPath { get; set; }

        private GameManager _gameManager;

        public ReferencesManager() {}

        public void Initialize(GameManager gameManager) {
            _gameManager = gameManager;

            ReferenceName.Add(ReferencesNames.Paths, "Paths");
            ReferenceName.Add(ReferencesNames.MoneyShop, "MoneyShop");
            ReferenceName.Add(ReferencesNames.Items, "Items");
            ReferenceName.Add(ReferencesNames.PlayerInitialData, "PlayerInitialData");
            ReferenceName.Add(ReferencesNames.TestConfiguration, "TestConfiguration");
            ReferenceName.Add(ReferencesNames.ProducerTemplates, "ProducerTemplates");
            ReferenceName.Add(ReferencesNames.PlantsData, "PlantsData");
            ReferenceName.Add(ReferencesNames.GameSettingsPresets, "GameSettingsPresets");
            ReferenceName.Add(ReferencesNames.GameWorldTimeData, "WorldTimeData");
            ReferenceName.Add(ReferencesNames.DailyBonus, "DailyBonus");
            ReferenceName.Add(ReferencesNames.Animals, "Animals");
            ReferenceName.Add(ReferencesNames.BaseBuildings, "BaseBuildings");
            ReferenceName.Add(ReferencesNames.PlayerStats, "PlayerStats");

            // This flag must be set before Initialize, or the test entry is never registered.
            // GetReference's name lookup only succeeds for registered values.
            if (HaveSavedGameForDebug) ReferenceName.Add(ReferencesNames.SaveGameTest, "SaveGameTest");
            LocalRefsPath = Application.persistentDataPath + "/refs.zip";
        }

        public bool LoadReferencesDevMode(bool forceDevelopmentMode = false) {
            // _developmentMode starts as true, so this branch runs on every call unless the field
            // is changed. The return value tells the caller whether the texts were loaded here.
            if (_developmentMode || forceDevelopmentMode) {
                LoadReferencesDevelopmentMode();
                return true;
            }
            return false;
        }
        //для дев-ов в случае какого-то бага
        public void LoadLocalReferences() {
            if (File.Exists(LocalRefsPath)) {
                Debug.Log("local references FOUND - load refs from local zip in  " + LocalRefsPath);
                Dictionary<string, string> refsNamesToReferences = new Dictionary<string, string>();
                using (FileStream fs = File.OpenRead(LocalRefsPath)) {
                    using (ZipFile zip = ZipFile.Read(fs)) {
                        foreach (ZipEntry zipEntry in zip.Entries) {
                            MemoryStream ms = new MemoryStream();
                            zipEntry.ExtractWithPassword(ms, "1234");
                            // The key is the entry name up to its first dot, e.g. "Items.json"
                            // becomes "Items", matching the names GetReference looks up. Two
                            // entries with the same stem would make Add throw.
                            refsNamesToReferences.Add(zipEntry.FileName.Split('.')[0],
                                System.Text.Encoding.UTF8.GetString(ms.ToArray()));
                        }
                    }
                }
                // Swapped in only after every entry is read, so an exception partway through the
                // archive leaves the previous References untouched.
                References = refsNamesToReferences;
            }
            else Debug.LogError("When try load - local refs not found. File not exist: " + LocalRefsPath);
        }

        void LoadReferencesDevelopmentMode() {
            Debug.Log("Load references in DEV_MODE");

            foreach (var referenceName in ReferenceName.Values) {
                // Writing through the indexer means a reload overwrites existing texts, and
                // entries not listed in ReferenceName are kept.
                References[referenceName] = Resources.Load<TextAsset>("References/" + referenceName).text;
            }
        }

        public string GetReference(ReferencesNames name) {
            // This lookup sits outside the try, so only a missing text, not an unregistered enum
            // value, becomes a null result.
            string refName = ReferenceName[name];
            try {
                return References[refName];
            } catch (System.Collections.Generic.KeyNotFoundException) {
                Debug.Log("Справочник не найден");
                return null;
            }
        }
    }
}
