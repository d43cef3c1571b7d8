/*
 * Abstract base for meter devices. It builds the meter's child objects from a dictionary of source
 * properties keyed by DLMS address and exposes them as typed properties. AddParameters runs the
 * base device setup first, then creates each child through a protected factory method and adds it
 * as a child; subclasses override these factories to supply device-specific types. The `new`
 * properties re-expose base members cast to meter types, which holds only while the matching
 * Create overrides return those types. Reading and writing lists are adjusted by power management
 * (and by measures, for reading) before the base device's own tuning runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Grid;
using Valnevia.Swift.Model.Objects.Devices.Accounting;
using Valnevia.Swift.Model.Objects.Devices.DisplayConfigs;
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
using VELRENIA.Model.DLMS;
using NLog;
using Valnevia.Services.Space.Logic;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices
{
    public abstract class MeterDevice : Device
    {
        /// <summary>
        /// The cast throws InvalidCastException if CreateCommonParameters is overridden to return
        /// anything not derived from MeterCommonParameters.
        /// </summary>
        public new MeterCommonParameters Common
            =>
            (MeterCommonParameters)
            base.Common;
        public ElectricPowerParameters ElectricPower { get; private set; }
        public Tariffs.Tariffs Tariffs { get; private set; }
        public Measures.Measures Measures { get; private set; }
        public Devices.Energy.Energy Energy { get; private set; }
        public new MeterEventLogs Events
            =>
            (MeterEventLogs)base.Events;
        public Profile.Profiles Profiles { get; private set; }
        public DisplayConfig DisplayConfigs { get; private set; }
        public MeterState State { get; private set; }
        public PowerManagement PowerManagement { get; private set; }
        public ThresholdsBase EventThresholds { get; private set; }

        public new MeterInterface Interfaces
            =>
            (MeterInterface)base.Interfaces;

        /// <summary>
        /// Assigned once in AddParameters from the same list whose items were added as children.
        /// </summary>
        internal IReadOnlyList<RegisterMonitor> RegisterMonitors { get; private set; }

        protected abstract IEnumerable<RegisterMonitor> CreateRegisterMonitors(
          IReadOnlyDictionary<string, IPropertyBase>
            parametersDictionary);

        protected abstract ThresholdsBase CreateEventThresholds(
          IReadOnlyDictionary<string, IPropertyBase>
            parametersDictionary);

        protected abstract PowerManagement CreatePowerManagement(IReadOnlyDictionary<string, IPropertyBase> properties);

        protected abstract IEnumerable<Parameter> GetPowerManagementMeasures();

        /// <summary>
        /// The set is shared and mutated in place: power management, then measures, then the base
        /// device each adjust it in that order.
        /// </summary>
        internal override void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
            PowerManagement.TuneReadingList(parameters);
            Measures.TuneReadingList(parameters);
            base.TuneReadingList(parameters);
        }

        internal override void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            PowerManagement.TuneWritingList(parameters);
            base.TuneWritingList(parameters);
        }

        internal MeterDevice(IObjectBase device, IObjectBase agent)
          :
          base(device, agent)
        {
        }

        /// <summary>
        /// Overrides can create objects before calling this; ValneviaC04 and ValneviaC07 create
        /// their relay schedule first so that it exists when power management is built.
        /// </summary>
        protected override void AddParameters(
          IReadOnlyDictionary<string, IPropertyBase>
            properties)
        {
            base.AddParameters(properties);

            ElectricPower =
              AddChild(CreateElectricPowerParameters(properties));
            Tariffs = AddChild(CreateTariffs(properties));
            DisplayConfigs = AddChild(CreateDisplayConfigs(properties));
            Measures = AddChild(CreateMeasures(properties));
            Profiles = AddChild(CreateProfiles(properties));
            Energy = AddChild(CreateEnergy(properties));
            State = AddChild(CreateState(properties));
            // ToList runs the subclass's possibly lazy iterator exactly once, so the instances
            // added as children are the same ones stored in RegisterMonitors; enumerating the
            // iterator a second time would construct a new set.
            var monitors = CreateRegisterMonitors(properties).ToList();
            foreach (var monitor in monitors)
                AddChild(monitor);
            RegisterMonitors = monitors;

          // Created after Measures because the subclasses' GetPowerManagementMeasures reads the
          // Measures property, which would otherwise be unset.
          PowerManagement = AddChild(CreatePowerManagement(properties));

            // Initialises the power-management mode from the current UTC time right after
            // creation.
            PowerManagement.UpdateModeValue(System.DateTime.UtcNow);
            EventThresholds = AddChild(CreateEventThresholds(properties));
        }


        /// <summary>
        /// Default relay set: one module built from attributes 2, 3 and 4 of a single relay control
        /// object; subclasses may override this to add modules.
        /// </summary>
        protected virtual Relays CreateRelays(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            var module1 =
                new RelayModule(this,
                    properties["CID=70;LN=0.0.96.3.10.255;Att=2"],
                    properties["CID=70;LN=0.0.96.3.10.255;Att=3"],
                    properties["CID=70;LN=0.0.96.3.10.255;Att=4"]);

            return new Relays(this, module1);
        }

        protected virtual MeterState CreateState(IReadOnlyDictionary<string, IPropertyBase> properties)
            =>
            new MeterState(this, properties);

        protected virtual Energy.Energy CreateEnergy(IReadOnlyDictionary<string, IPropertyBase> properties)
            =>
            new Energy.Energy(this, properties);

        protected Tariffs.Tariffs CreateTariffs(IReadOnlyDictionary<string, IPropertyBase> properties)
            =>
            new Tariffs.Tariffs(this, properties);

        protected virtual Measures.Measures CreateMeasures(
          IReadOnlyDictionary<string, IPropertyBase> properties)
            =>
            new Measures.Measures(this, properties);

        protected Devices.DisplayConfigs.DisplayConfig CreateDisplayConfigs(
          IReadOnlyDictionary<string, IPropertyBase>
            properties)
            =>
            new Devices.DisplayConfigs.DisplayConfig(this,
                                                     properties);

        /// <summary>
        /// Each of these factory overrides returns the meter-specific type that the matching `new`
        /// property casts to.
        /// </summary>
        protected override CommonParameters CreateCommonParameters(
          IReadOnlyDictionary<string, IPropertyBase> properties)
            =>
            new MeterCommonParameters(this, properties);

        protected virtual ElectricPowerParameters CreateElectricPowerParameters(
          IReadOnlyDictionary<string, IPropertyBase>
            properties)
            =>
            new ElectricPowerParameters(this, properties);

        protected override EventLogs CreateEvents(IReadOnlyDictionary<string, IPropertyBase> properties)
            =>
            new MeterEventLogs(this, properties);

        protected virtual Profiles CreateProfiles(
          IReadOnlyDictionary<string, IPropertyBase> properties)
            =>
            new Profiles(this, properties);

        protected override DeviceInterfaces CreateInterfaces(
          IReadOnlyDictionary<string, IPropertyBase>
                parameters)
            =>
            new MeterInterface(this, parameters);
    }
}
