/*
 * Pistol hands map attacks to ShotSingle and add a Reload clip. The entries are set after the base
 * table, so they override it.
 */
namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class PistolHandsController : BaseHandsController
    {
        protected override void InitAnimations()
        {
            base.InitAnimations();

            Animations[HandsAnimationType.Idle] = "BaseIdle";
            Animations[HandsAnimationType.Attack] = "ShotSingle";
            Animations[HandsAnimationType.Reload] = "Reload";
            Animations[HandsAnimationType.Run] = "Run";
        }
    }
}
