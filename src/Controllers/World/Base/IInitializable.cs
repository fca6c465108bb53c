namespace Assets.Scripts.Controllers.World.Base
{
    /// <summary>
    /// Set up after being placed or spawned.
    /// </summary>
    public interface IInitializable
    {
        void Init(GameManager gameManager);
    }
}
