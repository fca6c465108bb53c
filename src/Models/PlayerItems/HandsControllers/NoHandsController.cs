/*
 * Adds nothing, so these hands keep only the base controller's animation setup.
 */
namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class NoHandsController : BaseHandsController
    {
    }
}
