namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// Player sub-objects that a PlayerPartMarker can name.
    /// </summary>
    public enum PlayerPart
    {
        MainPlayerCamera,
        LongDistancePlayerCamera,
        Torso
    }
}
