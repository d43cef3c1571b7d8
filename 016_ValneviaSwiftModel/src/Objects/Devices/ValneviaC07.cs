/*
 * Builds a three-phase meter model that creates a relay schedule before the base setup and
 * supplies its own common parameters, per-phase electric power parameters, measures, energy,
 * interfaces and thresholds. It does not override CreateRelays, so power management receives
 * relays from the inherited factory. Construction runs the base constructor and then
 * FillParametersMap.
 */
using System;
using System.Collections.Generic;
using Valnevia.Swift.Model.Objects.Devices.Accounting;
using Valnevia.Swift.Model.Objects.Devices.Energy;
using Valnevia.Swift.Model.Objects.Devices.Interfaces;
using Valnevia.Swift.Model.Objects.Devices.Measures;
using Valnevia.Swift.Model.Objects.Devices.Monitoring;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ThreePhase;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices
{
    public class ValneviaC07 : ThreePhaseMeterDevice
    {
        internal ValneviaC07(IObjectBase device, IObjectBase agent)
            : base(device, agent)
        {
            // FillParametersMap runs only after the base constructor has returned.
            FillParametersMap();
        }

        /// <summary>
        /// Each `new` property casts the base member, so it stays valid only while the matching
        /// Create override below returns that type.
        /// </summary>
        public new ValneviaC07CommonParameters Common => (ValneviaC07CommonParameters) base.Common;

        public new PhasesElectricPowerParameters ElectricPower => (PhasesElectricPowerParameters) base.ElectricPower;

        public new ValneviaC07Measures Measures => (ValneviaC07Measures) base.Measures;

        public new ValneviaC07Energy Energy => (ValneviaC07Energy) base.Energy;

        public new C07Interfaces Interfaces => (C07Interfaces) base.Interfaces;

        public new ValneviaC07PowerManagement PowerManagement => (ValneviaC07PowerManagement) base.PowerManagement;

        public RelaySchedule RelaySchedule { get; private set; }

        public new C07EventThresholds EventThresholds => (C07EventThresholds) base.EventThresholds;

        /// <summary>
        /// The dictionary is ignored; the thresholds take only the device.
        /// </summary>
        protected override ThresholdsBase CreateEventThresholds(
            IReadOnlyDictionary<string, IPropertyBase> parametersDictionary)
        {
            return new C07EventThresholds(this);
        }

        protected override void AddParameters(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            // Must run before base.AddParameters, because CreatePowerManagement rejects a null
            // RelaySchedule with ArgumentNullException.
            RelaySchedule = AddChild(CreateRelaySchedule(properties));
            base.AddParameters(properties);
        }

        protected override PowerManagement CreatePowerManagement(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            if (RelaySchedule == null)
            {
                throw new ArgumentNullException(nameof(RelaySchedule));
            }

            // Power management gets the inherited relays, the lazily enumerated measure
            // parameters, the schedule created first and relay thresholds for this device.
            return new ValneviaC07PowerManagement(this, properties, CreateRelays(properties), GetPowerManagementMeasures(),
                        RelaySchedule, new C07RelayThresholds(this));
        }

        protected override Measures.Measures CreateMeasures(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new ValneviaC07Measures(this, properties);
        }

        protected override Energy.Energy CreateEnergy(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new ValneviaC07Energy(this, properties);
        }

        protected override CommonParameters CreateCommonParameters(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new ValneviaC07CommonParameters(this, properties);
        }

        protected override ElectricPowerParameters CreateElectricPowerParameters(
            IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new PhasesElectricPowerParameters(this, properties);
        }

        protected override IEnumerable<RegisterMonitor> CreateRegisterMonitors(
            IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            // Monitors are numbered 1 through 35 inclusive, each given its index and the full
            // dictionary; the iterator is lazy, and MeterDevice.AddParameters lists it once with
            // ToList.
            for (int i = 1; i <= 35 /*monitor count*/; i++)
            {
                yield return new RegisterMonitor(this, i, properties);
            }
        }

        protected override DeviceInterfaces CreateInterfaces(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            return new C07Interfaces(this, parameters);
        }

        /// <summary>
        /// Virtual hook so a derived device can supply a different schedule.
        /// </summary>
        protected virtual RelaySchedule CreateRelaySchedule(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            return new RelaySchedule(this, parameters);
        }

        /// <summary>
        /// Yields twelve measure values in the same order as the C04 variant, read through the
        /// typed ValneviaC07Measures, so Measures must be assigned before this sequence is
        /// enumerated.
        /// </summary>
        protected override IEnumerable<Parameter> GetPowerManagementMeasures()
        {
            yield return Measures.Ua.Value;
            yield return Measures.Ub.Value;
            yield return Measures.Uc.Value;
            yield return Measures.MagneticField.Value;
            yield return Measures.PowerPEInstant.Value;
            yield return Measures.PowerPEaInstant.Value;
            yield return Measures.PowerPEbInstant.Value;
            yield return Measures.PowerPEcInstant.Value;
            yield return Measures.PowerPE.Value;
            yield return Measures.PowerPEa.Value;
            yield return Measures.PowerPEb.Value;
            yield return Measures.PowerPEc.Value;
        }
    }
}
