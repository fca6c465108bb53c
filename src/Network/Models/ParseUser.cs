/*
 * Holds one player account record and converts it to and from JSON for ParseRestGameServerApi. One
 * constructor builds a fresh, not-logged-in user. The other reads the field names that
 * GetSerializedJson writes, so stored data round-trips, and folds in any old balance kept in
 * PlayerPrefs. Money is held only in encrypted form and is decrypted when serialized.
 * GetSerializedJsonToServer writes a smaller set of fields than GetSerializedJson.
 */
using System.Runtime.CompilerServices;
using Assets.Scripts.Network.Models.ACL;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Assets.Scripts.Network.Models
{
    public class ParseUser
    {
        /// <summary>
        /// Builds a new account with id and session token set to none, an encrypted balance of 0
        /// and empty purchase lists; IsDirty starts true, as in the JSON constructor.
        /// </summary>
        public ParseUser(string userName, string pass, int banned)
        {
            Id = "none";
            UserName = userName;
            Password = pass;
            IsLoggedIn = false;
            Settings = null;
            SaveData = string.Empty;
            UserAcl = null;
            SessionToken = "none";
            Money = AES.Encrypt("0", "YOUR_AES_KEY_16C");
            RealInAppHistory = new List<string>();
            LocalInAppHistory = new List<string>();
            RealInAppAnalytics = new List<string>();
            Banned = banned;
            Bonus = 0;
            IsDirty = true;
            LastTransactionId = -1;
            BoughtItemsAfterInApp = 0;
        }

        /// <summary>
        /// Missing string fields become empty, Banned defaults to 0 and LastTransactionId to -1,
        /// matching the values the other constructor sets.
        /// </summary>
        public ParseUser(string input)
        {
            JSONObject json = new JSONObject(input);

            Id = MyJsonHelper.GetStringField(json, "objectId", String.Empty);
            UserAcl = new ACL.ACL(MyJsonHelper.GetDictStringObject(json, "ACL"));
            UserName = MyJsonHelper.GetStringField(json, "username", String.Empty);
            Password = MyJsonHelper.GetStringField(json, "password", String.Empty);

            string setting = MyJsonHelper.GetStringField(json, "Settings", String.Empty);
            // Every backslash is removed before parsing, undoing the escaping that
            // EscapeStringValue applies when Settings is serialized.
            setting = setting.Replace("\\", String.Empty);
            Settings = new JSONObject(setting);
            SaveData = MyJsonHelper.GetStringField(json, "SaveData", String.Empty);

            string money = MyJsonHelper.GetStringField(json, "Money", String.Empty);
            // Any old balance is added to the parsed amount, so Money 120 plus an old value of 30
            // becomes 150. This requires Money to hold an integer string whenever an old balance
            // exists.
            var oldCaps = GetOldCaps();
            if (oldCaps != 0)
                money = (Convert.ToInt32(money) + oldCaps).ToString();
            Money = AES.Encrypt(money, "YOUR_AES_KEY_16C");
            RealInAppHistory = MyJsonHelper.GetListStringField(json, "RealInAppHistory");
            LocalInAppHistory = MyJsonHelper.GetListStringField(json, "LocalInAppHistory");
            RealInAppAnalytics = MyJsonHelper.GetListStringField(json, "RealInAppAnalytics");
            Banned = MyJsonHelper.GetIntField(json, "Banned", 0);
            BoughtItemsAfterInApp = MyJsonHelper.GetIntField(json, "BoughtItemsAfterInApp");
            Bonus = MyJsonHelper.GetIntField(json, "Bonus");
            LastTransactionId = MyJsonHelper.GetIntField(json, "LastTransactionId", -1);



            // Login state is never restored from data; the flag stays false until a later login
            // sets it.
            IsLoggedIn = false;
            IsDirty = true;
        }

        public bool IsDirty { get; set; }
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsLoggedIn { get; set; }
        public JSONObject Settings { get; set; }
        public string SaveData { get; set; }
        public ACL.ACL UserAcl { get; set; }
        public string SessionToken { get; set; }
        public string Money { get; set; }
        public List<string> RealInAppHistory { get; set; }
        public List<string> LocalInAppHistory { get; set; }
        public int Banned { get; set; }
        public int Bonus { get; set; }
        public int LastTransactionId { get; set; }
        public int BoughtItemsAfterInApp { get; set; }
        public List<string> RealInAppAnalytics { get; set; }

        /// <summary>
        /// Reads a balance kept under older PlayerPrefs keys and deletes the key it read, so that
        /// balance is merged once. FinInfo takes precedence: its decrypted integer is reduced to
        /// its integer square root, so 2500 gives 50, and PlayerCaps is then not read. Otherwise
        /// PlayerCaps is returned as stored, or 0 when neither key exists.
        /// </summary>
        private int GetOldCaps()
        {
            if (PlayerPrefs.HasKey("FinInfo"))
            {
                int money = 0;
                string tmp = PlayerPrefs.GetString("FinInfo");
                string buf = AES.Decrypt(tmp, "");
                int val = Convert.ToInt32(buf);
                money = (int) Math.Sqrt(val);
                PlayerPrefs.DeleteKey("FinInfo");
                return money;
            }

            int fins = 0;
            if (PlayerPrefs.HasKey("PlayerCaps"))
            {
                fins = PlayerPrefs.GetInt("PlayerCaps");
                PlayerPrefs.DeleteKey("PlayerCaps");
            }
            return fins;
        }

        /// <summary>
        /// Writes every field the JSON constructor reads, including id, username, password, Bonus
        /// and LastTransactionId, with Money decrypted to plain text. A null Settings is written as
        /// an empty string and a null ACL as an empty object.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            JSONObject res = new JSONObject();
            res.AddField("objectId", Id);
            res.AddField("username", UserName);
            res.AddField("password", Password);
            res.AddField("Settings", Settings != null ? ParseRestGameServerApi.EscapeStringValue(Settings.ToString()) : string.Empty);
            res.AddField("SaveData", SaveData);
            res.AddField("ACL", UserAcl != null ? UserAcl.Serialize() : new JSONObject());
            res.AddField("Money", AES.Decrypt(Money, "YOUR_AES_KEY_16C"));
            res.AddListString(RealInAppHistory, "RealInAppHistory");
            res.AddListString(LocalInAppHistory, "LocalInAppHistory");
            res.AddListString(RealInAppAnalytics, "RealInAppAnalytics");
            res.AddField("Banned", Banned);
            res.AddField("BoughtItemsAfterInApp", BoughtItemsAfterInApp);
            res.AddField("Bonus", Bonus);
            res.AddField("LastTransactionId", LastTransactionId);

            return res;
        }

        /// <summary>
        /// Builds the same object as GetSerializedJson except that objectId, username, password,
        /// Bonus and LastTransactionId are left out.
        /// </summary>
        public JSONObject GetSerializedJsonToServer()
        {
            JSONObject res = new JSONObject();
            res.AddField("Settings", Settings != null ? ParseRestGameServerApi.EscapeStringValue(Settings.ToString()) : string.Empty);
            res.AddField("SaveData", SaveData);
            res.AddField("ACL", UserAcl != null ? UserAcl.Serialize() : new JSONObject());
            res.AddField("Money", AES.Decrypt(Money, "YOUR_AES_KEY_16C"));
            res.AddListString(RealInAppHistory, "RealInAppHistory");
            res.AddListString(LocalInAppHistory, "LocalInAppHistory");
            res.AddListString(RealInAppAnalytics, "RealInAppAnalytics");
            res.AddField("Banned", Banned);
            res.AddField("BoughtItemsAfterInApp", BoughtItemsAfterInApp);

            return res;
        }
    }
}
