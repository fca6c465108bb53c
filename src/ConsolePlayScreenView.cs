/*
 * Dialog that shows and toggles the open or closed state of up to two objects linked to a console.
 * Refresh stores the console and fills the labels; each switch click flips one linked object
 * through the console, then redraws the labels.
 */
using Assets.Scripts.Models;
using UnityEngine;

public class ConsolePlayScreenView : Assets.Scripts.UI.UiBaseControllers.UiBaseDialogView
{
    public GameObject CloseButton;
    public GameObject SwitchButton1;
    public GameObject SwitchButton2;

    public UILabel ActivatedObjectStateLabel1;
    public UILabel ActivatedObjectStateLabel2;
    /// <summary>
    /// Set only by Refresh, and the switch handlers dereference it, so Refresh must run before any
    /// switch button is pressed.
    /// </summary>
    private BaseConsole _baseConsole;

    protected override void OnInitialize()
    {
        UIEventListener.Get(CloseButton).onClick += CloseButtonClicked;
        UIEventListener.Get(SwitchButton1).onClick += SwitchButtonClicked;
        UIEventListener.Get(SwitchButton2).onClick += SwitchButtonClicked;
    }

    private void SwitchButtonClicked(GameObject go)
    {
        // SwitchButton1 maps to linked object index 0; any other sender, here SwitchButton2, maps
        // to index 1.
        _baseConsole.SwitchActivatedObjectState(go == SwitchButton1 ? 0 : 1);
        UpdateActivatedObjectState();
    }

    private void CloseButtonClicked(GameObject go)
    {
        Close();
    }

    private void UpdateActivatedObjectState()
    {
        // A label is written only when its index exists, so with a single linked object the second
        // label keeps its previous text.
        if (_baseConsole.LinkedObjects.Length > 0)
            ActivatedObjectStateLabel1.text = !_baseConsole.LinkedObjects[0].ActivatedState ? "Closed" : "Open";

        if (_baseConsole.LinkedObjects.Length > 1)
            ActivatedObjectStateLabel2.text = !_baseConsole.LinkedObjects[1].ActivatedState ? "Closed" : "Open";
    }

    public void Refresh(BaseConsole baseConsole)
    {
        _baseConsole = baseConsole;
        UpdateActivatedObjectState();
    }
}
