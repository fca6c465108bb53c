/*
 * Phases an in-game event can be in, from disabled to waiting.
 */
namespace Assets.Scripts.Controllers.MainManagers.EventManager
{
    public enum EventState
    {
        Disabled,
        Starting,
        InProgress,
        Wait
    }
}
