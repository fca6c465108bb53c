/*
 * Fishing rod hands map attacks to Pull and the Custom slot to FishBite, and add Show. RodObject
 * is an Inspector-assigned reference.
 */
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class RodHandsController : BaseHandsController
    {
        public GameObject RodObject;

        protected override void InitAnimations()
        {
            // Runs first so that the five entries below overwrite any values the base placed in
            // Animations.
            base.InitAnimations();

            Animations[HandsAnimationType.Idle] = "BaseIdle";
            Animations[HandsAnimationType.Attack] = "Pull";
            Animations[HandsAnimationType.Show] = "Show";
            Animations[HandsAnimationType.Run] = "Run";
            Animations[HandsAnimationType.Custom] = "FishBite";
        }
    }
}
