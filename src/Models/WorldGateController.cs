/*
 * Checks the gate doors against the time of day every frame. Refresh calls Activate on both doors
 * when the main door's ActivatedState is true from hour 8 up to but not including 20, or false
 * outside that range. For example, at hour 21 with ActivatedState false, both doors are activated.
 * Only the main door's state is checked, and nothing happens until Init sets _gameTime.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MovementObjects.Door;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class WorldGateController : MonoBehaviour
    {
        private Controllers.World.GameTimeController _gameTime;
        public Door DoorObject;
        public Door DoorLowPolyObject;

        public void Init(GameManager gameManager)
        {
            _gameTime = gameManager.LevelManager.WorldController.GameTimeController;
        }

        void Update()
        {
            Refresh();
        }

        public void Refresh()
        {
            if (_gameTime != null)
            {
                if ((DoorObject.ActivatedState && _gameTime.Hours >= 8 && _gameTime.Hours < 20) ||
                    (!DoorObject.ActivatedState && (_gameTime.Hours >= 20 || _gameTime.Hours < 8)))
                {
                    DoorObject.Activate();
                    DoorLowPolyObject.Activate();
                }
            }
        }
    }
}
