/*
 * Forwards every IHitable call unchanged to the assigned Animal, so a collider on a separate
 * object can act as a hit target for that life form. Animal must be assigned before any call, or
 * each method throws NullReferenceException.
 */
using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class AnimalColliderLink : MonoBehaviour, IHitable
    {
        public BasicLifeForm Animal;

        public void Hit(ItemBase item, float damageCoeff)
        {
            Animal.Hit(item, damageCoeff);
        }

        public MaterialType GetMaterialType()
        {
            return Animal.GetMaterialType();
        }

        public void SetMaxHp(float newHp)
        {
            Animal.SetMaxHp(newHp);
        }

        public float GetMaxHp()
        {
            return Animal.GetMaxHp();
        }

        public float GetHp()
        {
            return Animal.GetHp();
        }

        public bool NeedShowDamage()
        {
            return Animal.NeedShowDamage();
        }
    }
}
