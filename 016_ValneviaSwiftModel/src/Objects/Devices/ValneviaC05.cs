/*
 * Models one meter type whose parts come from factory overrides of MeterDevice. Each Create method
 * returns a C05-specific subclass, and the typed properties cast the base members back to those
 * subclasses. Power management is built from relays, a fixed sequence of measures and C05 relay
 * thresholds. Ten register monitors and a PowerQualityIndices child are created as well.
 */
using System.Collections.Generic;
using Valnevia.Swift.Model.Objects.Devices.Accounting;
using Valnevia.Swift.Model.Objects.Devices.Energy;
using Valnevia.Swift.Model.Objects.Devices.Interfaces;
using Valnevia.Swift.Model.Objects.Devices.Measures;
using Valnevia.Swift.Model.Objects.Devices.Monitoring;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.OnePhase;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Valnevia.Swift.Model.Objects.Devices.Uspd;
using Grid;
using DeviceInterfaces = Valnevia.Swift.Model.Objects.Devices.Interfaces.DeviceInterfaces;

namespace Valnevia.Swift.Model.Objects.Devices
{
    public class ValneviaC05 : MeterDevice
    {
        internal ValneviaC05(IObjectBase device, IObjectBase agent)
            : base(device, agent)
        {
            FillParametersMap();
        }

        /// <summary>
        /// These casts succeed only because the matching Create overrides below return exactly
        /// these types; changing a factory's return type breaks the corresponding getter with
        /// InvalidCastException.
        /// </summary>
        public ValneviaC05Measures Measures => (ValneviaC05Measures) base.Measures;

        public ValneviaC05Energy Energy => (ValneviaC05Energy) base.Energy;

        public C05ElectricPowerParameters ElectricPower => (C05ElectricPowerParameters) base.ElectricPower;

        public ValneviaC05PowerManagement PowerManagement => (ValneviaC05PowerManagement) base.PowerManagement;

        public C05EventThresholds EventThresholds => (C05EventThresholds) base.EventThresholds;

        public PowerQualityIndices PowerQualityIndices { get; private set; } // PKE

        public C05Interfaces Interfaces => (C05Interfaces) base.Interfaces;

        protected override void AddParameters(IReadOnlyDictionary<string, IPropertyBase> parametersDictionary)
        {
            // Unlike ThreePhaseMeterDevice, the indices child is created and added before
            // base.AddParameters runs rather than after it.
            PowerQualityIndices = AddChild(CreateEPC(parametersDictionary));
            base.AddParameters(parametersDictionary);
        }

        protected override ElectricPowerParameters CreateElectricPowerParameters(
            IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new C05ElectricPowerParameters(this, properties);
        }

        protected override ThresholdsBase CreateEventThresholds(
            IReadOnlyDictionary<string, IPropertyBase> parametersDictionary)
        {
            // The properties dictionary is not passed on; C05EventThresholds is built from the
            // device alone.
            return new C05EventThresholds(this);
        }

        protected override IEnumerable<RegisterMonitor> CreateRegisterMonitors(
                    IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            // An iterator: monitors numbered 1 to 10 are created only when the sequence is
            // enumerated, and each enumeration creates ten new instances.
            for (int i = 1; i <= 10 /*monitor count*/; i++)
            {
                yield return new RegisterMonitor(this, i, properties);
            }
        }

        protected override PowerManagement CreatePowerManagement(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new ValneviaC05PowerManagement(this, properties, CreateRelays(properties), GetPowerManagementMeasures(),
                        null, new C05RelayThresholds(this));
        }

        #region CreateObjects

        protected override Measures.Measures CreateMeasures(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new ValneviaC05Measures(this, properties);
        }

        protected override Energy.Energy CreateEnergy(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new ValneviaC05Energy(this, properties);
        }

        protected override DeviceInterfaces CreateInterfaces(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            return new C05Interfaces(this, parameters);
        }

        #endregion

        #region Measures for PowerManagement properties

        /// <summary>
        /// Yields five parameters in a fixed order. Because this is an iterator, Measures and its
        /// cast are evaluated only when the sequence is enumerated, not when it is handed to the
        /// power-management constructor.
        /// </summary>
        protected override IEnumerable<Parameter> GetPowerManagementMeasures()
        {
            yield return Measures.Ua.Value;
            yield return Measures.PowerPE.Value;
            yield return Measures.PowerPEInstant.Value;
            yield return Measures.MagneticField.Value;
            yield return Measures.Idiff.Value;
        }

        #endregion

        private PowerQualityIndices CreateEPC(IReadOnlyDictionary<string, IPropertyBase> parametersDictionary)
        {
            return new PowerQualityIndices(this, parametersDictionary);
        }
    }
}
