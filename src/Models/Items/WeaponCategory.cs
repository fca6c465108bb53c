/*
 * Weapon kinds; None is the default value, as first member.
 */
namespace Assets.Scripts.Models.Items
{
    public enum WeaponCategory
    {
        None,
        Pistol,
        Rifle
    }
}
