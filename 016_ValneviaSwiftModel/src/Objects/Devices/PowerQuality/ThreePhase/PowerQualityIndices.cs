/*
 * Builds the power-quality part of a device model as children of a BaseObject on
 * device.DeviceObject. The children are the current data, two event logs read from their own
 * property keys and two statistics logs that take the whole dictionary. Each child is created and
 * added in the constructor in a fixed order, and a missing key stops construction with an
 * exception.
 */
using System;
using System.Collections.Generic;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics;
using Grid;
using VELRENIA.Utils;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ThreePhase
{
    public class PowerQualityIndices : BaseObject
    {
        internal PowerQualityIndices(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device.DeviceObject)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (properties == null)
                throw new ArgumentNullException("properties");

            // CurrentData and the two statistics types look up their own keys, so they receive the
            // whole dictionary instead of a single entry.
            CurrentData = AddChild(new CurrentData(device, properties));
            // Each EventLog gets one entry chosen by key, as EventLogs does for its logs.
            RandomEventLog = AddChild(new EventLog(device, properties["CID=7;LN=0.0.21.0.141.255;Att=2"]));
            ProlongedEventLog = AddChild(new EventLog(device, properties["CID=7;LN=0.0.21.0.140.255;Att=2"]));
            ProlongedEventStatistics = AddChild(new ProlongedStatisticsEventLog(device, properties));
            RandomEventStatistics = AddChild(new RandomStatisticsEventLog(device, properties));
        }

        public CurrentData CurrentData { get; }
        public EventLog RandomEventLog { get; }
        public EventLog ProlongedEventLog { get; }
        public ProlongedStatisticsEventLog ProlongedEventStatistics { get; }
        public RandomStatisticsEventLog RandomEventStatistics { get; }
    }
}
