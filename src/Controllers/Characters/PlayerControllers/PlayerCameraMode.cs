namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// Camera settings set: above water or under it.
    /// </summary>
    public enum PlayerCameraMode
    {
        Normal,
        Underwater
    }
}
