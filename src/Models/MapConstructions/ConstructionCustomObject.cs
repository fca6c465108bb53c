/*
 * Holds the id, item and hit points of a placed construction piece, and handles its damage and
 * removal. Init sets the hit points to the item's maximum and keeps a given id or creates one.
 * Hits subtract the item's damage, and a crowbar removes the piece at once. Removal notifies the
 * parent, spawns the recipe's ingredients through the player, lets an ElectricConsumer on the same
 * object unregister, and destroys the GameObject.
 */
namespace Assets.Scripts.Models.MapConstructions
{
    using System;
    using Controllers;
    using Controllers.World.Base;
    using Items;
    using UnityEngine;

    public class ConstructionCustomObject : MonoBehaviour, IHitable
    {
        private ConstructionManager _manager;
        private ItemConstructionCustom _item;

        private string _id;
        private float _maxHp;
        private float _hp;

        public ConstructionObject Parent { get; set; }

        public int IdInParent { get; set; }

        public void Init(ConstructionManager manager, ItemConstructionCustom item, string id = "")
        {
            _manager = manager;
            _item = item;
            _id = string.IsNullOrEmpty(id) ? GenerateId() : id;

            _maxHp = _item.MaxConditionPoints;
            _hp = _maxHp;
        }

        public string GetCommonId()
        {
            return _id;
        }

        public ItemConstructionCustom GetItem()
        {
            return _item;
        }

        /// <summary>
        /// Joins the tick count and a random number from 0 to 999 as text, without padding, so
        /// ticks 5 and random 42 give "542".
        /// </summary>
        private string GenerateId()
        {
            return DateTime.UtcNow.Ticks + UnityEngine.Random.Range(0, 1000).ToString();
        }

        /// <summary>
        /// A piece without a parent saves an empty ParentId and placer 0; the item is saved by its
        /// first name.
        /// </summary>
        public CustomConstructionObjectSaveModel GetSerializedObject()
        {
            var result = new CustomConstructionObjectSaveModel
            {
                Id = _id,
                BaseItemName = _item.Names[0],
                ParentId = Parent == null ? string.Empty : Parent.GetCommonId(),
                ParentPlacerId = Parent == null ? 0 : IdInParent,
                Hp = GetHp()
            };

            return result;
        }

        public void DestroyCustomObject()
        {
            if (Parent != null)
            {
                Parent.CustomChildWasDestroyed(this);
            }

            SpawnCraftIngredients();
            var consumer = GetComponent<Interactive.Electricity.ElectricConsumer>();
            if (consumer != null) consumer.SelfDestroy();

            Destroy(gameObject);
        }

        private void SpawnCraftIngredients()
        {
            _manager.GameManager.LevelManager.Player.CreateWorldObjectFromRecipe(_item);
        }

        /// <summary>
        /// Hit points must go below zero, so a piece left at exactly 0 survives; a crowbar sets -1
        /// to force removal.
        /// </summary>
        public void Hit(ItemBase item, float damage)
        {
            _hp -= item.DamagePoints;
            if (item.Names.Contains("crowbar"))
            {
                _hp = -1;
            }

            if (_hp < 0)
            {
                DestroyCustomObject();
            }
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Wood;
        }

        /// <summary>
        /// Sets only the current hit points; the maximum stays at the item's value.
        /// </summary>
        public void SetMaxHp(float hp)
        {
            _hp = hp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public float GetHp()
        {
            return _hp;
        }

        public bool NeedShowDamage()
        {
            return true;
        }
    }
}
