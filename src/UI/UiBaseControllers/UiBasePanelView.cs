/*
 * Inherits everything from UiBaseViewHideable and adds no members.
 */
namespace Assets.Scripts.UI.UiBaseControllers
{
    public class UiBasePanelView : UiBaseViewHideable
    {
    }
}
