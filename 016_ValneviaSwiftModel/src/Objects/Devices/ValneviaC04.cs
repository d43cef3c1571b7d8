/*
 * Builds a three-phase meter model with a relay schedule, four relay modules, 35 register monitors
 * and device-specific measures, energy, interfaces and thresholds. Construction runs the base
 * constructor, then FillParametersMap. AddParameters creates the relay schedule before the base
 * setup, because CreatePowerManagement rejects a null schedule. Power management also receives the
 * relays, the measured parameters that feed it and the relay thresholds. Each `new` property casts
 * the base member to the type its factory override returns.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Grid;
using Valnevia.Swift.Model.Objects.Devices.Accounting;
using Valnevia.Swift.Model.Objects.Devices.Common;
using Valnevia.Swift.Model.Objects.Devices.Energy;
using Valnevia.Swift.Model.Objects.Devices.Events;
using Valnevia.Swift.Model.Objects.Devices.Interfaces;
using Valnevia.Swift.Model.Objects.Devices.Measures;
using Valnevia.Swift.Model.Objects.Devices.Monitoring;
using Valnevia.Swift.Model.Objects.Devices.Profile;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Valnevia.Swift.Model.Objects.Devices.State;
using Valnevia.Swift.Model.Objects.Devices.Tariffs;
using Valnevia.Swift.Model.DLMS;
using NLog;

namespace Valnevia.Swift.Model.Objects.Devices
{
    public class ValneviaC04 : ThreePhaseMeterDevice
    {
        /// <summary>
        /// The cast holds because CreateCommonParameters returns ValneviaC04CommonParameters;
        /// changing one without the other makes every access throw InvalidCastException.
        /// </summary>
        public new ValneviaC04CommonParameters Common => (ValneviaC04CommonParameters)base.Common;

        public new ValneviaC04Measures Measures => (ValneviaC04Measures)base.Measures;

        public new ValneviaC04Energy Energy => (ValneviaC04Energy)base.Energy;

        public new C04ElectricPowerParameters ElectricPower => (C04ElectricPowerParameters)base.ElectricPower;

        public new ValneviaC04PowerManagement PowerManagement => (ValneviaC04PowerManagement)base.PowerManagement;

        public RelaySchedule RelaySchedule { get; private set; }

        public new C04Interfaces Interfaces => (C04Interfaces)base.Interfaces;

        public new C04EventThresholds EventThresholds => (C04EventThresholds)base.EventThresholds;

        internal ValneviaC04(IObjectBase device, IObjectBase agent)
            :
            base(device, agent)
        {
            FillParametersMap();
        }

        /// <summary>
        /// The dictionary is not used; the thresholds are built from the device alone.
        /// </summary>
        protected override ThresholdsBase CreateEventThresholds(IReadOnlyDictionary<string, IPropertyBase> parametersDictionary)
        {
            return new C04EventThresholds(this);
        }

        protected override void AddParameters(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            // Must precede base.AddParameters, since CreatePowerManagement throws
            // ArgumentNullException while RelaySchedule is still null.
            RelaySchedule = AddChild(CreateRelaySchedule(properties));
            base.AddParameters(properties);
        }

        protected override CommonParameters CreateCommonParameters(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new ValneviaC04CommonParameters(this, properties);
        }

        protected override PowerManagement CreatePowerManagement(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            // Guards the call order set in AddParameters; the exception names RelaySchedule rather
            // than a method argument.
            if (RelaySchedule == null)
                throw new ArgumentNullException(nameof(RelaySchedule));
            // GetPowerManagementMeasures is an iterator, so the measures are read when power
            // management enumerates it, not at this call.
            return new ValneviaC04PowerManagement(this, properties, CreateRelays(properties),
                GetPowerManagementMeasures(), RelaySchedule, new C04RelayThresholds(this));
        }

        protected override ElectricPowerParameters CreateElectricPowerParameters(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new C04ElectricPowerParameters(this, properties);
        }

        protected override Energy.Energy CreateEnergy(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new ValneviaC04Energy(this, properties);
        }

        protected override Measures.Measures CreateMeasures(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new ValneviaC04Measures(this, properties);
        }

        protected override DeviceInterfaces CreateInterfaces(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            return new C04Interfaces(this, parameters);
        }

        /// <summary>
        /// Virtual, so a derived device can supply another schedule; it is called from
        /// AddParameters before the base setup.
        /// </summary>
        protected virtual RelaySchedule CreateRelaySchedule(IReadOnlyDictionary<string, IPropertyBase> parameters)
            => new RelaySchedule(this, parameters);

        /// <summary>
        /// Four modules in total: the same first module as the inherited default, then three more,
        /// each built from attributes 2, 3 and 4 of its own relay control object.
        /// </summary>
        protected override Relays CreateRelays(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            var module1 =
                new RelayModule(this,
                    properties["CID=70;LN=0.0.96.3.10.255;Att=2"],
                    properties["CID=70;LN=0.0.96.3.10.255;Att=3"],
                    properties["CID=70;LN=0.0.96.3.10.255;Att=4"]);

            // The first module goes to the Relays constructor and the rest are appended with
            // AddRelay, in this order.
            var relays = new Relays(this, module1);
            relays.AddRelay(new RelayModule(this,
                properties["CID=70;LN=0.0.128.2.0.255;Att=2"],
                properties["CID=70;LN=0.0.128.2.0.255;Att=3"],
                properties["CID=70;LN=0.0.128.2.0.255;Att=4"]));

            relays.AddRelay(new RelayModule(this,
                properties["CID=70;LN=0.0.128.2.1.255;Att=2"],
                properties["CID=70;LN=0.0.128.2.1.255;Att=3"],
                properties["CID=70;LN=0.0.128.2.1.255;Att=4"]));

            relays.AddRelay(new RelayModule(this,
                properties["CID=70;LN=0.0.128.2.2.255;Att=2"],
                properties["CID=70;LN=0.0.128.2.2.255;Att=3"],
                properties["CID=70;LN=0.0.128.2.2.255;Att=4"]));

            return relays;
        }

        protected override IEnumerable<RegisterMonitor> CreateRegisterMonitors(
            IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            // Yields monitors numbered 1 through 35 lazily; MeterDevice.AddParameters materializes
            // them once with ToList.
            for (var i = 1; i <= 35; i++)
                yield return new RegisterMonitor(this, i, properties);
        }

        /// <summary>
        /// Yields twelve parameters in a fixed order, each the Value of a measure on the typed
        /// ValneviaC04Measures, so Measures must already be assigned when this sequence is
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
