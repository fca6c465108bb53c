/*
 * Extends the carryable object with health so it can be hit and removed from the world; using it
 * does nothing beyond reporting success.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive {
    /// <summary>
    /// Listing IInitializable again makes interface calls reach the Init declared here, which hides
    /// the base Init and calls it first.
    /// </summary>
    public class SimpleMoveableHitable : SimpleMoveable, IInitializable, IBaseInteractive, IHitable {

        public int GlobalId { get; set; }
        public GameObject MainGameObject { get; set; }
        public bool OneTimeUse { get; set; }

        private float _maxHp;
        /// <summary>
        /// Current health; SetMaxHp resets it along with the maximum.
        /// </summary>
        private float _hp;

        private GameManager _gameManager;

        public new void Init(GameManager gameManager) {
            base.Init(gameManager);
            _gameManager = gameManager;
            // Health starts from _maxHp; SetMaxHp called after Init sets it too.
            _hp = _maxHp;
            OneTimeUse = true;
            MainGameObject = gameObject;
        }

        //IHitable
        public void Hit(ItemBase item, float damageCoeff) {
            // Damage is scaled by damageCoeff; once _hp reaches zero or below the object removes itself.
            _hp -= item.DamagePoints * damageCoeff;
            // With 20 health, DamagePoints 10 and damageCoeff 0.5, health drops to 15 and the
            // object survives.
            if (_hp <= 0) {
                SelfDestroy();
            }
        }

        public MaterialType GetMaterialType() {
            return MaterialType.Meat;
        }

        public void SetMaxHp(float newHp) {
            _maxHp = newHp;
            _hp = newHp;
        }

        public float GetMaxHp() {
            return _maxHp;
        }

        public float GetHp() {
            return _hp;
        }

        public bool NeedShowDamage() {
            return true;
        }

        private void SelfDestroy() {
            // Removal is done by the level's world objects creator.
            _gameManager.LevelManager.WorldObjectsCreator.RemoveGroundPlacementObject(this);
        }

        //IBaseInteractive
        public bool Use(PlayerViewController pvc = null) {
            // Has no effect beyond reporting success.
            return true;
        }

        public bool IsUsing() {
            // Never reports being in use.
            return false;
        }
    }
}
