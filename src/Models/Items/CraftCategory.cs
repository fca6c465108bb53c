/*
 * Groups that craft items fall into, from common to clothing.
 */
namespace Assets.Scripts.Models.Items
{
    public enum CraftCategory
    {
        Common,
        Weapons,
        Decor,
        Tools,
        Construction,
        Resource,
        Clothing
    }
}
