/*
 * Keeps the player's money as an AES-encrypted string on the game server API user and converts it
 * to and from an int. WriteMoney stores a new amount, notifies listeners, logs gains and marks the
 * user dirty. PayPrice writes the reduced balance back through WriteMoney with a negative delta.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Tools.WorkWithFiles;
using System;
using UnityEngine;

namespace Assets.Scripts.Models {
    public class GameMoney {
        public Action<Int32> OnMoneyChanged;

        private GameManager _gameManager;

        public GameMoney(GameManager gameManager) { _gameManager = gameManager; }

        public void WriteMoney(Int32 newMoneyAmount, int delta) {
            Network.Models.ParseUser user = _gameManager.GameServerApi.User;
            user.Money = AES.Encrypt(newMoneyAmount.ToString(), "YOUR_AES_KEY_16C");
            if (OnMoneyChanged != null) OnMoneyChanged(newMoneyAmount);
            // Only gains are logged: each one raises LastTransactionId and records "id-delta",
            // e.g. a gain of 50 as transaction 7 adds "7-50". It also resets
            // BoughtItemsAfterInApp.
            if (delta > 0) {
                user.LastTransactionId += 1;
                user.RealInAppAnalytics.Add(_gameManager.GameServerApi.User.LastTransactionId + "-" + delta);
                user.BoughtItemsAfterInApp = 0;
            }
            user.IsDirty = true;
        }

        public Int32 GetMoneyAmount() {
            string encryptedMoney = AES.Decrypt(_gameManager.GameServerApi.User.Money, "YOUR_AES_KEY_16C");
            return Convert.ToInt32(encryptedMoney);
        }

        public bool PayPrice(int price) {
            // Negative prices are refused. A zero price succeeds with delta 0, so no transaction
            // is logged.
            if (price < 0)
                return false;
            var money = GetMoneyAmount();
            if (price <= money) {
                // With 100 money and a price of 30, this writes 70 with delta -30.
                WriteMoney(money - price, -price);
                return true;
            }
            return false;
        }
    }
}
