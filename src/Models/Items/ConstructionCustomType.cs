/*
 * Special kinds of construction pieces, such as doors, windows and placed parts.
 */
namespace Assets.Scripts.Models.Items
{
    public enum ConstructionCustomType
    {
        Window,
        Door,
        WallPlaced,
        FoundationPlaced,
        SwitchPlaced
    }
}
