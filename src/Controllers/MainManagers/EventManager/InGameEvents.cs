/*
 * Enum for kinds of in-game events; it declares no named members.
 */
namespace Assets.Scripts.Controllers.MainManagers.EventManager
{
    public enum InGameEvents
    {
    }
}
