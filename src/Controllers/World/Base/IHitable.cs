using Assets.Scripts.Models.Items;

namespace Assets.Scripts.Controllers.World.Base
{
    /// <summary>
    /// Anything a melee weapon, a shot or an arrow can damage; found with GetComponent.
    /// </summary>
    public interface IHitable
    {
        void Hit(ItemBase item, float damageCoeff = 1f);

        MaterialType GetMaterialType();

        void SetMaxHp(float newHp);

        float GetMaxHp();

        float GetHp();

        bool NeedShowDamage();
    }
}
