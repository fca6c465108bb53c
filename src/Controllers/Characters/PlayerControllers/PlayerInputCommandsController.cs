/*
 * Declares an empty class with no members, fields or behavior.
 */
namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerInputCommandsController
    {
    }
}
