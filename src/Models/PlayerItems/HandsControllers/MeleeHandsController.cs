/*
 * Melee hands play BaseIdle, Attack and Run. Because they are assigned after the base setup, they
 * win over its entries.
 */
namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class MeleeHandsController : BaseHandsController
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
