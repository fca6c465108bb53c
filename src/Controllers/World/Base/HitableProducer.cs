/*
 * Abstract base for world objects that can be hit and that produce items; subclasses supply hit
 * handling, material and production, while hp has placeholder defaults.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.Items;

namespace Assets.Scripts.Controllers.World.Base
{
    public abstract class HitableProducer : BaseWorldObject, IHitable, IProducer
    {
        public abstract void Hit(ItemBase item, float damage);
        public virtual void SetMaxHp(float newHp)
        {
        }

        /// <summary>
        /// Returns -1 unless a subclass overrides it, and GetHp does the same.
        /// </summary>
        public virtual float GetMaxHp()
        {
            return -1;
        }

        public virtual float GetHp()
        {
            return -1;
        }

        /// <summary>
        /// This method is not virtual, so subclasses cannot override it, and it returns false.
        /// </summary>
        public bool NeedShowDamage()
        {
            return false;
        }

        public abstract MaterialType GetMaterialType();

        public abstract List<KeyValuePair<ItemBase, int>> Products { get; set; }

        public abstract int ProductSize { get; set; }

        public abstract ItemHolder Produce(KeyValuePair<ItemBase, int> item, int idx, int count);
    }
}
