using Assets.Scripts.Controllers.Characters.PlayerControllers;

namespace Assets.Scripts.Models.Interactive.Interfaces
{
    /// <summary>
    /// An object the player can pick up with a long tap, carry and put down again.
    /// </summary>
    public interface IMoveable
    {
        bool Grab(PlayerViewController player);

        bool Place();
    }
}
