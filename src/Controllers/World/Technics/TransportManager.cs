/*
 * Owns the player's cars in the current scene. Init finds the CarPlacer that marks the default
 * spot. RefreshCarsData destroys every OihCarController in the scene, then rebuilds cars from the
 * selected scene's save data. Failing that, it places one Pickup at the CarPlacer's position and
 * rotation. The resulting list backs RespawnCar and GetItemsToSerialize.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.SaveModels;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
    public class TransportManager : MonoBehaviour
    {
        private GameManager _gameManager;
        private List<OihCarController> _cars;
        private CarPlacer _carPlacer;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            _cars = new List<OihCarController>();
            FindCarPlacer();
        }

        public void RefreshCarsData(bool isNewGame = false)
        {
            var saveLoadManager = _gameManager.DataManager.SaveLoadManager;
            var lm = _gameManager.LevelManager;
            ClearPlacedCars();
            // The default Pickup is used for a new game, when no world save exists, when the scene
            // has no entry, or when its saved car list is empty.
            if (!isNewGame &&
                saveLoadManager.GameWorldSaveModel != null &&
                saveLoadManager.GameWorldSaveModel.AllScenesSaveModel.ScenesData.ContainsKey(lm.SelectedScene))
            {
                var sceneSaveModel = saveLoadManager.GameWorldSaveModel.AllScenesSaveModel.ScenesData[lm.SelectedScene];
                if (sceneSaveModel.Cars.Count > 0)
                {
                    foreach (var car in sceneSaveModel.Cars)
                    {
                        // This loop sets no position; the default car is the only one moved to the
                        // CarPlacer here.
                        var carController = PlaceCar(car.PrefabName);
                        carController.Init(_gameManager);
                        carController.PrefabName = car.PrefabName;
                        carController.SetCarData(car);
                        _cars.Add(carController);
                    }
                }
                else
                {
                    PlaceCarsByDefault();
                }
            }
            else
            {
                PlaceCarsByDefault();
            }
        }

        private void PlaceCarsByDefault()
        {
            var carController = PlaceCar("Pickup");
            carController.Init(_gameManager);
            carController.PrefabName = "Pickup";
            carController.gameObject.transform.position = _carPlacer.transform.position;
            carController.gameObject.transform.rotation = _carPlacer.transform.rotation;
            _cars.Add(carController);
        }

        private OihCarController PlaceCar(string carPrefabName)
        {
            var go = GameResourcesManager.InstantiateFromReference(carPrefabName, null, false);
            return go.GetComponent<OihCarController>();
        }

        public void RespawnCar()
        {
            // Does nothing while the player's interaction controller holds a car. Otherwise only
            // the first car in the list is moved back to the CarPlacer.
            if (_gameManager.LevelManager.Player.WorldInteractionController.CarController != null)
                return;
            if (_cars.Count > 0)
            {
                _cars[0].transform.position = _carPlacer.transform.position;
                _cars[0].transform.rotation = _carPlacer.transform.rotation;
            }
        }

        public List<CarSaveModel> GetItemsToSerialize()
        {
            var result = new List<CarSaveModel>();
            foreach (var t in _cars)
            {
                // Unity's == reports destroyed cars as null, so they are left out of the save.
                if (t == null)
                    continue;
                result.Add(t.GetModel());
            }

            return result;
        }

        private void FindCarPlacer()
        {
            _carPlacer = FindObjectOfType<CarPlacer>();
        }

        private void ClearPlacedCars()
        {
            // The list is replaced before destroying, so its entries never point at the cars being
            // removed. Destroy takes effect at the end of the frame.
            _cars = new List<OihCarController>();
            var sceneCars = FindObjectsOfType<OihCarController>();
            foreach (var scenePlacedCar in sceneCars)
                Destroy(scenePlacedCar.gameObject);
        }
    }
}
