/*
 * Outcomes of trying to start a craft: started, or why not.
 */
namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public enum TryToStartCraftState
    {
        Ok,
        HasCurrentCraft,
        NeedWorkbench,
        NotEnoughResources
    }
}
