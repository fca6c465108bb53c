/*
 * Extra item grouping: none, seeds or fluid cans.
 */
namespace Assets.Scripts.Models.Items
{
    public enum ItemCategory
    {
        None,
        Seeds,
        FluidCans
    }
}
