/*
 * Holds player tallies as plain settable properties with no logic of their own: integer counts for
 * PlayerHunted, PlayerMined, PlayerBuilded and PlayerFarmed, and float amounts for PlayerWalked
 * and PlayerDrived.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerRatingsRuntimeController
    {
        #region Properties

        public int PlayerHunted { get; set; }

        public int PlayerMined { get; set; }

        public float PlayerWalked { get; set; }

        public int PlayerBuilded { get; set; }

        public int PlayerFarmed { get; set; }

        public float PlayerDrived { get; set; }

        #endregion
    }
}
