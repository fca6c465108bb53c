/*
 * Points an item can be worn at; None is the default.
 */
namespace Assets.Scripts.Models.Items
{
    public enum WearPoint
    {
        None,
        Head,
        Body,
        Legs,
        Feet
    }
}
