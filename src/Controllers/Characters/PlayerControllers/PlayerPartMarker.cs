/*
 * Holds one PlayerPart value on a game object for code that reads this component.
 */
namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerPartMarker : UnityEngine.MonoBehaviour
    {
        // ReSharper disable once InconsistentNaming
        public PlayerPart PlayerPart;
    }
}
