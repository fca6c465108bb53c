/*
 * Gathers every LootZone on this object and its children at Init and hands each the GameManager;
 * SpawnLoot then asks each zone to check the player, so Init must run first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Loot
{
    public class LootManager : MonoBehaviour
    {
        private GameManager _gameManager;

        public List<LootZone> LootZones
        {
            get;
            set;
        }

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;

            LootZones = new List<LootZone>(GetComponentsInChildren<LootZone>());

            foreach (var lootZone in LootZones)
                lootZone.Init(_gameManager);
        }

        public void SpawnLoot()
        {
            foreach (var lootZone in LootZones)
                lootZone.CheckPlayer();
        }
    }
}
