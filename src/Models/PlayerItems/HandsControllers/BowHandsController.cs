/*
 * Maps bow hand animations: attacks play Shot, and Show has its own clip. ArrowObject is a
 * GameObject reference assigned in the Inspector.
 */
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class BowHandsController : BaseHandsController
    {
        public GameObject ArrowObject;

        protected override void InitAnimations()
        {
            // The base table is built first, so these four entries replace any defaults it set.
            base.InitAnimations();

            Animations[HandsAnimationType.Idle] = "BaseIdle";
            Animations[HandsAnimationType.Attack] = "Shot";
            Animations[HandsAnimationType.Show] = "Show";
            Animations[HandsAnimationType.Run] = "Run";
        }
    }
}
