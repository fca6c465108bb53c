/*
 * Lets the player inspect a car through its hood. Init stores the game manager and makes this
 * component's own game object its MainGameObject. SetCar binds the car, and Use opens the car
 * condition dialog and refreshes it with that car. Both Init and SetCar must run before Use,
 * because Use reads the stored manager and car.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.InteractiveItemDialogs;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
    public class CarHoodController : MonoBehaviour, IBaseInteractive
    {
        private GameManager _gameManager;
        private OihCarController _carController;
        private CarConditionDialogView _carConditionDialogView;

        private float _updateTimer;
        public bool OneTimeUse { get; set; }
        public GameObject MainGameObject { get; set; }
        public int GlobalId { get; set; }

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            MainGameObject = gameObject;
        }

        public void SetCar(OihCarController carController)
        {
            _carController = carController;
        }

        public bool Use(PlayerViewController pvc = null)
        {
            var dialog = _gameManager.DisplayManager.ShowDialogView("CarConditionDialogView", null) as CarConditionDialogView;
            dialog.Refresh(_carController);
            return true;
        }

        public bool IsUsing()
        {
            return false;
        }
    }
}
