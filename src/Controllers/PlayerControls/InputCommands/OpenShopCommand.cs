/*
 * Input command that shows the "IngameShopDialogView" dialog through the display manager with no
 * parameters, ignoring the input value.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    class OpenShopCommand : BaseCommand
    {
        public OpenShopCommand(GameManager gameManager) : base(gameManager)
        {
        }

        public override void Run(Vector2? value)
        {
            _gameManager.DisplayManager.ShowDialogView("IngameShopDialogView", null);
        }
    }
}
