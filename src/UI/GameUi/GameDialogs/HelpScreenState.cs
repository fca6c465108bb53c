/*
 * Screens of the help dialog: categories, items, selected item.
 */
namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public enum HelpScreenState
    {
        Categories,
        Items,
        SelectedItem
    }
}
