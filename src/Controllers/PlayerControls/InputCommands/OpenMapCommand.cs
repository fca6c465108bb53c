/*
 * Input command that asks the display manager to show the dialog view named "MapPanel" with no
 * parameters; the input value is ignored.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class OpenMapCommand : BaseCommand
    {
        public OpenMapCommand(GameManager gameManager) : base(gameManager)
        {
        }


        public override void Run(Vector2? value)
        {
            _gameManager.DisplayManager.ShowDialogView("MapPanel", null);
        }
    }
}
