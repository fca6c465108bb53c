/*
 * Resolves item identifiers to ItemBase models through the shared ModelsData tables, checking the
 * general item table first and then the shop table. Integer ids are first mapped to a string id
 * through a dictionary that is created the first time it is needed.
 */
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Models.Items;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class ItemBasePool
    {
        private Dictionary<int, string> _itemBaseIdDictionary;

        public ItemBasePool() {}

        void FillItemBaseIds()
        {
            _itemBaseIdDictionary = new Dictionary<int, string>();
        }

        public ItemBase GetItemBaseByIntId(int id)
        {
            // Creates the map on first use so it is not null when it is read on the next line.
            if (_itemBaseIdDictionary == null) FillItemBaseIds();
            if (_itemBaseIdDictionary.ContainsKey(id))
                return GetItem(_itemBaseIdDictionary[id]);
            else return null;
        }

        public int GetItemBaseId(ItemBase item)
        {
            if (_itemBaseIdDictionary == null) FillItemBaseIds();
            return -1;

        }

        public ItemBase GetItem(string itemId)
        {
            ItemBase item = null;

            // AllItems takes precedence, so an id present in both tables returns the AllItems
            // entry.
            if (ModelsData.AllItems.ContainsKey(itemId)) return ModelsData.AllItems[itemId];
            if (ModelsData.ShopItems.ContainsKey(itemId)) return ModelsData.ShopItems[itemId];

            // An unknown id logs an error and returns null, so callers must handle null.
            Debug.LogError("Item not found : "+itemId);
            return item;
        }
    }
}
