/*
 * Dialog view type that adds nothing to UiBaseView; DisplayManager tracks these per screen.
 */
namespace Assets.Scripts.UI.UiBaseControllers
{
    public class UiBaseDialogView : UiBaseView
    {
       
    }
}
