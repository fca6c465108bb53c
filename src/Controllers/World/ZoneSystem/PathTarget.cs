namespace Assets.Scripts.Controllers.World.ZoneSystem
{
    /// <summary>
    /// Where a navigation agent heads.
    /// </summary>
    public enum PathTarget
    {
        Waypoint,
        GoBack,
        Player
    }
}
