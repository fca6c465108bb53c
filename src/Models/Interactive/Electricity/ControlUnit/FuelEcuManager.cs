/*
 * Tracks fuel for one control unit. It keeps running totals of capacity and cells across the
 * connected tanks, plus a buffer that is fed one cell at a time from the tanks and drained each
 * second by the power manager's per-second consumption. If no tank yields a cell, the parent unit
 * goes to NotEnoughFuel. The owner must call ManualUpdate every frame, because its timer uses
 * Time.deltaTime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive.Electricity.ControlUnit
{
    public class FuelEcuManager
    {
        /// <summary>
        /// Seconds gathered since the last fuel tick. It is reset to zero on each tick, so any
        /// overshoot past one second is dropped.
        /// </summary>
        private float _getFuelTimer = 0;
        private float _currentFuelInEcu = 0;
        public ElectricalControlUnitInteractive ParentEcu { get; private set; }
        public List<FuelTankInteractive> ConnectedFuelTanks { get; private set; }
        public float MaxFuel { get; private set; }
        public float CurrentFuel { get; private set; }

        public FuelEcuManager(ElectricalControlUnitInteractive parentControlUnit)
        {
            ParentEcu = parentControlUnit;

            ConnectedFuelTanks = new List<FuelTankInteractive>();
            float val = 0;
            CurrentFuel = val;
            MaxFuel = val;
        }

        public void ManualUpdate()
        {
            if (ParentEcu.State == EcuState.Working)
            {
                _getFuelTimer += Time.deltaTime;

                // Runs once per second of working time; the timer does not advance while the unit
                // is in any other state.
                if (_getFuelTimer >= 1)
                {
                    _getFuelTimer = 0;

                    if (_currentFuelInEcu <= 0)
                    {
                        if (!RemoveFuelCell())
                        {
                            if (ParentEcu.State == EcuState.Working)
                                ParentEcu.ChangeStateTo(EcuState.NotEnoughFuel);
                        }
                        else
                        {
                            _currentFuelInEcu++;
                        }
                    }
                    else
                    {
                        // For example, at 360 per hour the per-second rate is 0.1, so a pulled
                        // cell lasts about ten ticks before the buffer reaches zero and another
                        // cell is pulled.
                        _currentFuelInEcu -= ParentEcu.PowerEcuManager.CurrentFuelConsumptionPerSec;
                    }
                }
            }
        }

        public bool RemoveFuelCell()
        {
            // Tanks are tried in the order they were connected, and the first one that yields a
            // cell ends the search.
            for (var i = 0; i < ConnectedFuelTanks.Count; i++)
            {
                var tank = ConnectedFuelTanks[i];
                if (tank.TryGetFuelCells(1))
                {
                    RefreshCurrentFuelLevel();
                    return true;
                }
            }

            RefreshCurrentFuelLevel();
            return false;
        }

        public void AddFuelTank(FuelTankInteractive newFuelTankInteractive)
        {
            if (!ConnectedFuelTanks.Contains(newFuelTankInteractive))
            {
                Debug.Log("ECU:AddFuelTank");
                // Totals are adjusted before the tank joins the list, and a tank that is already
                // connected is ignored, so its amounts are never counted twice.
                RefreshMaxFuelLevel(newFuelTankInteractive, true);
                ConnectedFuelTanks.Add(newFuelTankInteractive);
            }
        }

        public void RemoveFuelTank(FuelTankInteractive removableFuelTankInteractive)
        {
            if (ConnectedFuelTanks.Contains(removableFuelTankInteractive))
            {
                Debug.Log("ECU:RemoveFuelTank");
                RefreshMaxFuelLevel(removableFuelTankInteractive, false);
                ConnectedFuelTanks.Remove(removableFuelTankInteractive);
            }
        }

        /// <summary>
        /// Adds or subtracts one tank's amounts on the running totals, whereas
        /// RefreshCurrentFuelLevel recounts CurrentFuel from every connected tank.
        /// </summary>
        public void RefreshMaxFuelLevel(FuelTankInteractive fuelTankInteractive, bool toAdd)
        {
            if (toAdd)
            {
                MaxFuel += fuelTankInteractive.MaxFuelAmount;
                CurrentFuel += fuelTankInteractive.CurrentFuelCellsAmount;
            }
            else
            {
                MaxFuel -= fuelTankInteractive.MaxFuelAmount;
                CurrentFuel -= fuelTankInteractive.CurrentFuelCellsAmount;
            }

            Debug.Log("ECU:RefreshFuelLevel " + CurrentFuel + "/" + MaxFuel);
        }

        public void RefreshCurrentFuelLevel()
        {
            CurrentFuel = 0;
            foreach (var tank in ConnectedFuelTanks)
                CurrentFuel += tank.CurrentFuelCellsAmount;

            Debug.Log("ECU:RefreshFuelLevel " + CurrentFuel + "/" + MaxFuel);
        }
    }
}
