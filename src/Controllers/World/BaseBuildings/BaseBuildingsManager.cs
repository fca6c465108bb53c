/*
 * Keeps a list of base buildings that other code adds to and removes from, and stores the game
 * manager once Initialize is called.
 */
using Assets.Scripts.Models.SaveModels;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.BaseBuildings
{
    public class BaseBuildingsManager : MonoBehaviour
    {
        private GameManager _gameManager;

        private bool _initialized;

        private List<BaseBuilding> _buildings = new List<BaseBuilding>();

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;

            _initialized = true;
        }

        public void AddBuilding(BaseBuilding buildingToAdd)
        {
            _buildings.Add(buildingToAdd);
        }
        public void RemoveBuilding(BaseBuilding buildingToRemove)
        {
            // Removing a building that is not in the list only logs a warning. If a building was
            // added twice, List.Remove drops only its first occurrence.
            if (_buildings.Contains(buildingToRemove))
                _buildings.Remove(buildingToRemove);
            else
                Debug.LogWarning("There is no such building to remove it from list");
        }

        public JSONObject GetSerializedData()
        {
            return null;
        }

        public void RestoreFromSerializedData(JSONObject jsonConstructionData)
        {

        }
    }
}
