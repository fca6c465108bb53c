/*
 * Wraps one assigned PassingAirplane: Init passes it the GameManager and a true flag, and
 * ActivateAirplane starts its flight with a reward level that defaults to 0.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Airplanes
{
    public class PassingAirplaneManager : MonoBehaviour
    {
        public PassingAirplane AirplaneModel;
        private GameManager _gameManager;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            AirplaneModel.Init(_gameManager, true);
        }

        public void ActivateAirplane(int maxRewardLevel = 0)
        {
            AirplaneModel.StartFlight(maxRewardLevel);
        }
    }
}
