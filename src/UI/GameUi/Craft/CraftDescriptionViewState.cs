/*
 * Display states of the craft description panel.
 */
namespace Assets.Scripts.UI.GameUi.Craft
{
    public enum CraftDescriptionViewState
    {
        NoItemSelected,
        ReadyToCraft,
        CraftInProgress
    }
}
