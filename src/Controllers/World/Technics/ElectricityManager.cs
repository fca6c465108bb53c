/*
 * Holds the scene's electrical devices in one list per kind and bridges them to save data. Lookups
 * by control unit id or switch line id scan the lists linearly. GetItemsToSerialize flattens every
 * device into one list of save models. RestoreFromModel goes the other way, handing each saved
 * model to an unclaimed placed object from the constructions and initializing that device. Init
 * replaces all five lists with empty ones, so entries assigned in the inspector are dropped.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Interactive.Electricity.ControlUnit;
using Assets.Scripts.Models.MapConstructions;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
    public class ElectricityManager : MonoBehaviour
    {
        public List<GasGeneratorInteractive> Generators;
        public List<FuelTankInteractive> FuelTanks;
        public List<ElectricalControlUnitInteractive> ControlUnits;
        public List<ElectricSwitchInteractive> Switches;
        public List<ElectricConsumer> Consumers;

        private GameManager _gameManager;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            Generators = new List<GasGeneratorInteractive>();
            FuelTanks = new List<FuelTankInteractive>();
            ControlUnits = new List<ElectricalControlUnitInteractive>();
            Consumers = new List<ElectricConsumer>();
            Switches = new List<ElectricSwitchInteractive>();
        }

        /// <summary>
        /// Returns the first control unit whose Id equals ecuId, or null when none matches or the
        /// list is null or empty.
        /// </summary>
        public ElectricalControlUnitInteractive GetEcuById(string ecuId)
        {
            if (ControlUnits != null && ControlUnits.Count > 0)
            {
                foreach (var ecu in ControlUnits)
                    if (ecu.Id == ecuId)
                        return ecu;
                return null;
            }

            return null;
        }

        /// <summary>
        /// Matches on LineId and returns the first switch with that line, or null.
        /// </summary>
        public ElectricSwitchInteractive GetSwitchById(string lineId)
        {
            if (Switches != null && Switches.Count > 0)
            {
                foreach (var se in Switches)
                    if (se.LineId == lineId)
                        return se;
                return null;
            }

            return null;
        }

        public List<BaseSceneSaveModel> GetItemsToSerialize()
        {
            // Models are added by kind in a fixed order: control units, switches, fuel tanks,
            // generators, consumers. Within a kind the list order is kept. This matters because
            // RestoreFromModel hands the n-th saved model of a kind to the n-th matching placed
            // object.
            List<BaseSceneSaveModel> items = new List<BaseSceneSaveModel>();
            
            foreach (var els in ControlUnits)
                items.Add(els.GetModel());
            foreach (var els in Switches)
                items.Add(els.GetModel());
            foreach (var els in FuelTanks)
                items.Add(els.GetModel());
            foreach (var els in Generators)
                items.Add(els.GetModel());
            foreach (var els in Consumers)
                items.Add(els.GetModel());

            return items;
        }

        public void RestoreFromModel(List<BaseSceneSaveModel> baseSaveModels)
        {
            // Collects the non-null custom placed objects of every construction into one pool of
            // candidates, in construction order.
            List<ConstructionObject> constructions = _gameManager.LevelManager.ConstructionManager.Constructions;
            List<ConstructionCustomObject> customPlacedObjects = new List<ConstructionCustomObject>();
            foreach (var construction in constructions)
            {
                foreach (var customPlacedObj in construction.CustomPlacedObjects)
                    if (customPlacedObj.Value != null)
                        customPlacedObjects.Add(customPlacedObj.Value);
            }

            // Devices are matched by a keyword in the prefab name, not by id. Each saved model is
            // applied to the first placed object with its keyword that has no model yet, which is
            // then taken out of the list. Types without a case are ignored.
            foreach (var baseSaveModel in baseSaveModels)
            {
                switch (baseSaveModel.Type)
                {
                    case SaveModelType.ElectricalControlUnit:
                     
                        // Prefab names are matched by substring. A name holding two keywords, such
                        // as both fuel_tank and generator, would be claimed by whichever saved
                        // model reaches it first.
                        foreach (var customPlacedObject in customPlacedObjects)
                            if (customPlacedObject.GetItem().Prefab.Contains("control_unit"))
                            {
                                var ecu = customPlacedObject.GetComponent<ElectricalControlUnitInteractive>();
                                ecu.Init(_gameManager);
                                ecu.SetModel(baseSaveModel);
                                // The break right after Remove is required: continuing the foreach
                                // over the modified list would make its enumerator throw.
                                customPlacedObjects.Remove(customPlacedObject);
                                break;
                            }
                        // If no unclaimed object matches, this saved model is dropped.
                        break;
                    case SaveModelType.ElectricConsumer:
                        foreach (var customPlacedObject in customPlacedObjects)
                            if (customPlacedObject.GetItem().Prefab.Contains("lamp"))
                            {
                                var consumer = customPlacedObject.GetComponent<ElectricConsumer>();
                                // Consumers, fuel tanks and generators receive the placed item in
                                // Init; control units and switches receive only the GameManager.
                                consumer.Init(_gameManager, customPlacedObject.GetItem());
                                consumer.SetModel(baseSaveModel);
                                customPlacedObjects.Remove(customPlacedObject);
                                break;
                            }
                        break;
                    case SaveModelType.ElectricSwitch:
                        foreach (var customPlacedObject in customPlacedObjects)
                            if (customPlacedObject.GetItem().Prefab.Contains("switch"))
                            {
                                var sw = customPlacedObject.GetComponent<ElectricSwitchInteractive>();
                                sw.Init(_gameManager);
                                sw.SetModel(baseSaveModel);
                                customPlacedObjects.Remove(customPlacedObject);
                                break;
                            }
                        break;
                    case SaveModelType.FuelTank:
                        foreach (var customPlacedObject in customPlacedObjects)
                            if (customPlacedObject.GetItem().Prefab.Contains("fuel_tank"))
                            {
                                var tank = customPlacedObject.GetComponent<FuelTankInteractive>();
                                tank.Init(_gameManager, customPlacedObject.GetItem());
                                tank.SetModel(baseSaveModel);
                                customPlacedObjects.Remove(customPlacedObject);
                                break;
                            }
                        break;
                    case SaveModelType.GasGenerator:
                        foreach (var customPlacedObject in customPlacedObjects)
                            if (customPlacedObject.GetItem().Prefab.Contains("generator"))
                            {
                                var generator = customPlacedObject.GetComponent<GasGeneratorInteractive>();
                                generator.Init(_gameManager, customPlacedObject.GetItem());
                                generator.SetModel(baseSaveModel);
                                customPlacedObjects.Remove(customPlacedObject);
                                break;
                            }
                        break;
                }
            }
        }
    }
}
