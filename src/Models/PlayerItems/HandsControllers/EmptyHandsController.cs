/*
 * Empty hands use the BaseIdle, Attack and Run clips. These entries are written after the base
 * table, so they override its defaults.
 */
namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class EmptyHandsController : BaseHandsController
    {
        protected override void InitAnimations()
        {
            base.InitAnimations();

            Animations[HandsAnimationType.Idle] = "BaseIdle";
            Animations[HandsAnimationType.Attack] = "Attack";
            Animations[HandsAnimationType.Run] = "Run";
        }
    }
}
