using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// The player's head trigger. Water volumes report through it whether the player is in the
    /// water and whether the head is under the surface.
    /// </summary>
    public class PlayerHeadObject : MonoBehaviour
    {
        public PlayerViewController Player;

        public void InWaterMode(bool inWater)
        {
            Player.PlayerMovementController.InWaterMode = inWater;
        }

        public void UnderWater(bool underWater)
        {
            Player.PlayerMovementController.UnderWaterMode = underWater;
            Player.WorldInteractionController.SetUnderwaterMode(underWater);
        }
    }
}
