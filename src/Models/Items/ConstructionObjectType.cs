/*
 * Shapes of building pieces: foundations, walls, stairs, ceilings and roof parts. Values follow
 * declaration order, Foundation 0 to FoundationFenceRounded 14.
 */
namespace Assets.Scripts.Models.Items
{
    public enum ConstructionObjectType
    {
        Foundation,
        Wall,
        WallWindow,
        WallDoor,
        Stairs,
        Ceiling,
        FoundationRounded,
        RoofEdge,
        RoofCorner,
        RoofCornerInner,
        RoofFlat,
        StairsFoundation,
        StairsFoundationTriangle,
        WallHalf,
        FoundationFenceRounded
    }
}
