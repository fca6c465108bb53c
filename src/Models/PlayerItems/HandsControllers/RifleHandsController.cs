/*
 * Rifle hands use the same clip names as the pistol: ShotSingle for attacks, plus Reload and Run.
 * These entries overwrite the base table.
 */
namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class RifleHandsController : BaseHandsController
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
