/*
 * Root of the one-phase power quality data. It builds and registers as children the current
 * readings, random and prolonged event logs, and two statistics logs. All of them share the same
 * device and property dictionary.
 */
using System;
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.OnePhase;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics;


#pragma warning disable 1591
#pragma warning disable 1570

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.OnePhase
{
    public class PowerQualityIndices : BaseObject
    {
        public CurrentData CurrentData { get; }

        public EventLog RandomEventLog { get; private set; }

        public EventLog ProlongedEventLog { get; private set; }

        public ProlongedStatisticsEventLog ProlongedEventStatistics { get; private set; }

        public RandomStatisticsEventLog RandomEventStatistics { get; private set; }

        internal PowerQualityIndices(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) 
            : base(device.DeviceObject)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            if (properties == null)
                throw new ArgumentNullException(nameof(properties));

            // Each part goes through AddChild before it is stored, so it is attached to this
            // object.
            this.CurrentData = AddChild(new CurrentData(device, properties));
            // Random and prolonged events are attribute 2 of class-7 objects ending 141 and 140;
            // prolonged statistics uses the one ending 142.
            this.RandomEventLog = AddChild(new EventLog(
                device,
                properties["CID=7;LN=0.0.21.0.141.255;Att=2"]));
            this.ProlongedEventLog = AddChild(new EventLog(
                device,
                properties["CID=7;LN=0.0.21.0.140.255;Att=2"]));
            this.ProlongedEventStatistics = AddChild(
                new ProlongedStatisticsEventLog(
                    device,
                    properties["CID=7;LN=0.0.21.0.142.255;Att=2"]));

            // This log is the only one given the whole dictionary rather than a single property.
            this.RandomEventStatistics = AddChild(new RandomStatisticsEventLog(device, properties));
        }
    }
}
#pragma warning restore 1030
#pragma warning restore 1570
