/*
 * Tracks a buildable structure through three visual states and takes resources from the player's
 * inventory on each hammer hit until its construction is paid for. Initialize must run first: it
 * hides every state root, caches the player, and fills the tables of amounts still owed and
 * per-hit steps from the model. Hit moves resources out of the inventory and off the owed table,
 * then reports progress through the player's UI controller. Once nothing is owed, a later hit
 * switches the placed-building root on. GetConstructionProgress compares the owed table with the
 * model's full cost.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.BaseBuildingModels;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.BaseBuildings
{
    public class BaseBuilding : MonoBehaviour, IHitable
    {
        /// <summary>
        /// After any Switch method exactly one of these three roots is active; Initialize leaves
        /// all three inactive.
        /// </summary>
        public GameObject TemplateRoot;
        public GameObject ConstructionRoot;
        public GameObject BuildingRoot;

        [HideInInspector]
        public Transform CachedTransform;

        private GameManager _gameManager;
        private PlayerViewController _player;
        private BaseBuildingModel _model;

        /// <summary>
        /// Resources still owed, keyed by name; an entry is removed when it reaches zero, so an
        /// empty table means construction is paid for.
        /// </summary>
        private Dictionary<string, int> _resourcesRemains;
        /// <summary>
        /// Largest amount of each resource taken per hammer hit, fixed at Initialize.
        /// </summary>
        private Dictionary<string, int> _resourcesRemoveStep;
        private int _lastRemovedResId;
        private bool _initialized;
        //========================================================

        public void Initialize(GameManager gameManager, BaseBuildingModel model)
        {
            _gameManager = gameManager;
            _player = _gameManager.LevelManager.Player;
            CachedTransform = transform;

            TemplateRoot.SetActive(false);
            ConstructionRoot.SetActive(false);
            BuildingRoot.SetActive(false);

            _model = model;

            _resourcesRemains = new Dictionary<string, int>();
            _resourcesRemoveStep = new Dictionary<string, int>();
            foreach (string key in _model.ResourcesToBuild.Keys)
            {
                // Only 70% of each cost is owed and each hit takes 10%, both rounded up; for a
                // wood cost of 25, 18 is owed and the step is 3, so progress starts at 0.28.
                _resourcesRemains[key] = Mathf.CeilToInt(_model.ResourcesToBuild[key] * 0.7F);
                _resourcesRemoveStep[key] = Mathf.CeilToInt(_model.ResourcesToBuild[key] * 0.1F);
            }

            _initialized = true;
        }

        public void SwitchToTemplateState()
        {
            TemplateRoot.SetActive(true);
            BuildingRoot.SetActive(false);
            ConstructionRoot.SetActive(false);
        }

        public void SwitchToConstructionState()
        {
            TemplateRoot.SetActive(false);
            BuildingRoot.SetActive(false);
            ConstructionRoot.SetActive(true);
        }

        public void SwitchToBuildingPlacedState()
        {
            TemplateRoot.SetActive(false);
            BuildingRoot.SetActive(true);
            ConstructionRoot.SetActive(false);
        }

        /// <summary>
        /// Возвращает процент строительства в диапазоне от 0 до 1
        /// </summary>
        public float GetConstructionProgress()
        {
            int allResources = 0;
            foreach (KeyValuePair<string, int> keyValuePair in _model.ResourcesToBuild) allResources += keyValuePair.Value;

            int remainedResources = 0;
            foreach (KeyValuePair<string, int> keyValuePair in _resourcesRemains) remainedResources += keyValuePair.Value;

            // Removed entries count as zero, so a fully paid building reports 1.
            return ((float)allResources - remainedResources) / allResources;
        }

        //==============================================================

        public void Hit(ItemBase item, float damageCoeff)
        {
            // An item whose Names lack "hammer" leaves the building untouched.
            if (!item.Names.Contains("hammer")) return;

            if (_resourcesRemains.Count > 0)
            {
                // Этот кусорок кода равномерно выбирает ресурсы из инвентаря игрока, для кирпичного дома и тому подобных строений
                Dictionary<string, int> retrievedResources = new Dictionary<string, int>();
                // Amounts taken are gathered first and subtracted afterwards, because changing
                // _resourcesRemains while enumerating it would throw.
                foreach (var remainingPair in _resourcesRemains)
                {
                    int resourceAmount = _player.InventoryController.PlayerInventory.GetAmountResourceByName(remainingPair.Key);
                    int resourceStepAmount = _resourcesRemoveStep[remainingPair.Key];

                    if (remainingPair.Value < resourceStepAmount) resourceStepAmount = remainingPair.Value;     // кол-во ресурса уже  меньше, чем шаг, то шаг и будет равен кол-ву

                    // Takes a full step when the player has enough, otherwise whatever they hold;
                    // a resource the player lacks is skipped for this hit. Example: 2 owed with
                    // step 3 clamps the step to 2, and a player holding 1 pays 1, leaving 1 owed.
                    if (resourceAmount >= resourceStepAmount)
                    {
                        retrievedResources[remainingPair.Key] = resourceStepAmount;
                        _player.InventoryController.PlayerInventory.RemoveAmountResourceByName(remainingPair.Key, resourceStepAmount);
                    }
                    else if (resourceAmount > 0)
                    {
                        retrievedResources[remainingPair.Key] = resourceAmount;
                        _player.InventoryController.PlayerInventory.RemoveAmountResourceByName(remainingPair.Key, resourceAmount);
                    }
                }

                foreach (var quantityPair in retrievedResources)
                {
                    _resourcesRemains[quantityPair.Key] -= quantityPair.Value;
                    if (_resourcesRemains[quantityPair.Key] <= 0) _resourcesRemains.Remove(quantityPair.Key);
                }

                // Progress is reported on every hammer hit while resources are owed, even when
                // nothing was taken.
                _player.PlayerUiController.ShowBaseBuildingInfo(this);
            }
            else
            {
                // The hit that clears the last resource only reports progress; the switch to the
                // placed state happens on the next hammer hit, and later hits change nothing.
                if (!BuildingRoot.activeSelf) SwitchToBuildingPlacedState();
            }  
        }



        /// <summary>
        /// As an IHitable the building reports wood material, ignores SetMaxHp, returns -1 for both
        /// hit-point queries and never asks for damage display.
        /// </summary>
        public MaterialType GetMaterialType()
        {
            return MaterialType.Wood;
        }

        public void SetMaxHp(float newHp)
        {
        }

        public float GetMaxHp()
        {
            return -1;
        }

        public float GetHp()
        {
            return -1;
        }

        public bool NeedShowDamage()
        {
            return false;
        }
    }
}
