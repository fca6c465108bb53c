namespace Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi
{
    /// <summary>
    /// Zone state by the player's distance: far (off), near, or close enough to track the player.
    /// </summary>
    public enum NavZoneApiState
    {
        Disabled,
        Enabled,
        TrackPlayer
    }
}
