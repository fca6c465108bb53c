/*
 * Balances the generators attached to one control unit against its power demand. It keeps running
 * totals of maximum and current output and fuel use, and sorts generators into enabled and
 * disabled lists. Adding or removing a generator adjusts the totals and lists. The parent unit's
 * consumption-change event checks demand against total capacity, sets the unit's state, and starts
 * or stops generators until output just covers demand. The fuel manager reads the derived
 * per-second fuel figure to drain fuel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive.Electricity.ControlUnit
{
    public class PowerEcuManager
    {
        private float _currentFuelConsumptionPerHour;

        public ElectricalControlUnitInteractive ParentEcu { get; private set; }
        public List<GasGeneratorInteractive> ConnectedGenerators { get; private set; }
        public List<GasGeneratorInteractive> EnabledGenerators { get; private set; }
        public List<GasGeneratorInteractive> DisabledGenerators { get; private set; }
        public float MaxProducePower { get; private set; }
        public float CurrentProducePower { get; private set; }
        public float MaxFuelConsumption { get; private set; }
        /// <summary>
        /// Setting the hourly rate also sets the per-second rate; for example, 360 per hour gives
        /// 0.1 per second.
        /// </summary>
        public float CurrentFuelConsumptionPerHour
        {
            get { return _currentFuelConsumptionPerHour; }
            private set
            {
                _currentFuelConsumptionPerHour = value;
                CurrentFuelConsumptionPerSec = _currentFuelConsumptionPerHour / 3600;
            }
        }
        public float CurrentFuelConsumptionPerSec { get; private set; }

        public PowerEcuManager(ElectricalControlUnitInteractive parentControlUnit)
        {
            ParentEcu = parentControlUnit;

            float val = 0;

            CurrentFuelConsumptionPerHour = val;
            MaxFuelConsumption = val;
            CurrentProducePower = val;
            MaxProducePower = val;

            ConnectedGenerators = new List<GasGeneratorInteractive>();
            EnabledGenerators = new List<GasGeneratorInteractive>();
            DisabledGenerators = new List<GasGeneratorInteractive>();

            // Subscribed here so that every change in the parent's consumption goes through
            // OnPowerConsumptionChanged.
            parentControlUnit.OnPowerConsumptionChanged += OnPowerConsumptionChanged;
        }

        public void AddGenerator(GasGeneratorInteractive newGenerator)
        {
            Debug.Log("ECU:AddGenerator:");
            RefreshMaxProducePower(newGenerator, true);
            // Current totals grow only for a generator that is already running when it is
            // connected; a stopped one counts toward the maximums alone.
            if (newGenerator.IsWorking)
                RefreshCurrentProducePower(newGenerator);
            RefreshMaxFuelConsumption(newGenerator, true);
            if (newGenerator.IsWorking)
                RefreshCurrentFuelConsumption(newGenerator);
            AddGeneratorToLists(newGenerator);
        }

        public void RemoveGenerator(GasGeneratorInteractive removableGenerator)
        {
            Debug.Log("ECU:RemoveGenerator:");
            // Captured before stopping, because the current totals must shrink only if the
            // generator had been contributing.
            var wasWorking = removableGenerator.IsWorking;
            // Stopped before the refreshes so IsWorking reads false and the totals shrink.
            removableGenerator.StopGenerator();
            RefreshMaxProducePower(removableGenerator, false);
            if (wasWorking)
                RefreshCurrentProducePower(removableGenerator);
            RefreshMaxFuelConsumption(removableGenerator, false);
            if (wasWorking)
                RefreshCurrentFuelConsumption(removableGenerator);
            RemoveGeneratorFromLists(removableGenerator);
        }

        private void AddGeneratorToLists(GasGeneratorInteractive newGenerator)
        {
            ConnectedGenerators.Add(newGenerator);
            if (newGenerator.IsWorking)
            {
                EnabledGenerators.Add(newGenerator);
                // Kept in ascending order of Power, so OptimizeProducePower shuts down the
                // smallest enabled generators first.
                EnabledGenerators.Sort((first, second) => (int)(first.Power - second.Power));
            }
            else
            {
                DisabledGenerators.Add(newGenerator);
            }
        }

        private void RemoveGeneratorFromLists(GasGeneratorInteractive removableGenerator)
        {
            // The generator is removed from all three lists, whichever one it is in.
            ConnectedGenerators.Remove(removableGenerator);
            EnabledGenerators.Remove(removableGenerator);
            DisabledGenerators.Remove(removableGenerator);
        }

        private void RefreshMaxProducePower(GasGeneratorInteractive generator, bool toAdd)
        {
            if (toAdd)
                MaxProducePower += generator.Power;
            else
                MaxProducePower -= generator.Power;

            Debug.Log("ECU:RefreshProducePower " + CurrentProducePower + "/" + MaxProducePower);
        }

        /// <summary>
        /// Adds or subtracts according to IsWorking at the time of the call, so callers start or
        /// stop the generator first. It also returns the unit from NotEnoughPower to Working once
        /// there is any output while the main switch is off.
        /// </summary>
        private void RefreshCurrentProducePower(GasGeneratorInteractive generator)
        {
            if (generator.IsWorking)
                CurrentProducePower += generator.Power;
            else
                CurrentProducePower -= generator.Power;

            if (!ParentEcu.MainSwitch
                && ParentEcu.State == EcuState.NotEnoughPower
                && CurrentProducePower > 0)
                ParentEcu.ChangeStateTo(EcuState.Working);
        }

        private void RefreshMaxFuelConsumption(GasGeneratorInteractive generator, bool toAdd)
        {
            if (toAdd)
                MaxFuelConsumption += generator.FuelConsumption;
            else
                MaxFuelConsumption -= generator.FuelConsumption;

            Debug.Log("ECU:RefreshMaxFuelConsumption " + CurrentFuelConsumptionPerHour + "/" + MaxFuelConsumption);
        }

        private void RefreshCurrentFuelConsumption(GasGeneratorInteractive generator)
        {
            if (generator.IsWorking)
                CurrentFuelConsumptionPerHour += generator.FuelConsumption;
            else
                CurrentFuelConsumptionPerHour -= generator.FuelConsumption;

            Debug.Log("ECU:RefreshCurrentFuelConsumption " + CurrentFuelConsumptionPerHour + "/" + MaxFuelConsumption);
        }

        private void EnableGenerator(GasGeneratorInteractive generator)
        {
            if (ConnectedGenerators.Contains(generator))
            {
                // Only a generator found in the disabled list is started, so a second call does
                // nothing.
                if (DisabledGenerators.Remove(generator))
                {
                    generator.StartGenerator();
                    RefreshCurrentFuelConsumption(generator);
                    RefreshCurrentProducePower(generator);
                    EnabledGenerators.Add(generator);
                }
            }
        }

        private void DisableGenerator(GasGeneratorInteractive generator)
        {
            if (ConnectedGenerators.Contains(generator))
            {
                if (EnabledGenerators.Remove(generator))
                {
                    generator.StopGenerator();
                    RefreshCurrentFuelConsumption(generator);
                    RefreshCurrentProducePower(generator);
                    DisabledGenerators.Add(generator);
                }
            }
        }

        //remove with index
        private void DisableGenerator(GasGeneratorInteractive generator, int index)
        {
            // Removes by position instead of searching, so index must be the generator's current
            // slot in EnabledGenerators.
            if (ConnectedGenerators.Contains(generator))
            {
                generator.StopGenerator();
                RefreshCurrentFuelConsumption(generator);
                RefreshCurrentProducePower(generator);
                DisabledGenerators.Add(generator);
                EnabledGenerators.RemoveAt(index);
            }
        }

        private bool ValidatePower(float powerConsumption)
        {
            // Demand equal to MaxProducePower passes; only demand above the total capacity of all
            // connected generators fails.
            if (powerConsumption > MaxProducePower)
            {
                return false;
            }

            return true;
        }

        public void OptimizeProducePower(float powerConsumption)
        {
            // Zero or negative demand shuts down every running generator.
            if (powerConsumption <= 0)
            {
                DisableAllGenerators();
                return;
            }

            // With too much output, the loop walks the enabled generators from the smallest and
            // stops each one whose loss still leaves enough power. With 10 and 20 running (30 in
            // total) and a demand of 15, the 10 is stopped (20 remains), and the 20 stays because
            // removing it would leave 0.
            if (powerConsumption < CurrentProducePower)
            {
                // Copied because DisableGenerator removes entries from EnabledGenerators during
                // the loop.
                var enabledGenerators = new List<GasGeneratorInteractive>(EnabledGenerators);
                for (var i = 0; i < enabledGenerators.Count; i++)
                {
                    var generator = enabledGenerators[i];
                    var genPower = generator.Power;
                    if (powerConsumption <= CurrentProducePower - genPower)
                        DisableGenerator(generator);
                    else
                        return;
                }
            }
            else
            {
                // With too little output, disabled generators are started in list order until
                // current output covers demand. With 10 running, a demand of 25 and disabled
                // generators [20, 5], starting the 20 gives 30 and the loop stops.
                var disabledGenerators = new List<GasGeneratorInteractive>(DisabledGenerators);
                for (var i = 0; i < disabledGenerators.Count; i++)
                {
                    var generator = disabledGenerators[i];
                    EnableGenerator(generator);
                    if (powerConsumption <= CurrentProducePower)
                        return;
                }
            }
        }

        public void DisableAllGenerators()
        {
            // Walked from the end, so RemoveAt on index i leaves the indexes still to be visited
            // unchanged.
            for (var i = EnabledGenerators.Count - 1; i >= 0; i--)
            {
                DisableGenerator(EnabledGenerators[i], i);
            }
        }

        /// <summary>
        /// Demand within capacity adjusts the generators and sets Working. Demand above capacity
        /// sets NotEnoughPower and leaves the generators as they are. Zero or less sets None and
        /// stops all generators.
        /// </summary>
        private void OnPowerConsumptionChanged(float powerConsumption)
        {
            if (powerConsumption > 0)
            {
                if (ValidatePower(powerConsumption))
                {
                    OptimizeProducePower(powerConsumption);
                    ParentEcu.ChangeStateTo(EcuState.Working);
                }
                else
                {
                    ParentEcu.ChangeStateTo(EcuState.NotEnoughPower);
                }
            }
            else
            {
                ParentEcu.ChangeStateTo(EcuState.None);
                OptimizeProducePower(powerConsumption);
            }
            Debug.Log("ECU STATE : " + ParentEcu.State);
        }
    }
}
