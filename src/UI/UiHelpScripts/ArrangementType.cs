/*
 * Declares an enum with two values, Horizontal and Vertical.
 */
namespace Assets.Scripts.UI.UiHelpScripts
{
    public enum ArrangementType
    {
        Horizontal,
        Vertical
    }
}
