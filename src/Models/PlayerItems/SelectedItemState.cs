/*
 * State of the selected item; None is its only value.
 */
namespace Assets.Scripts.Models.PlayerItems
{
    public enum SelectedItemState
    {
        None
    }
}
