/*
 * Adds five more meter event logs to the Registration log that EventLogs sets up. Each log is
 * built from its own property entry, added as a child and subscribed to OnEventLogChanged, so its
 * changes reach the shared Changed event. The base constructor runs first, so properties must hold
 * the registration key as well as all five keys here.
 */
using System;
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Events
{
    public class MeterEventLogs : EventLogs
    {
        public EventLog Config { get; }
        public EventLog Monitor { get; }
        public EventLog Unerasable { get; }
        public EventLog Trap { get; }
        public EventLog Communication { get; }

        internal MeterEventLogs(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (properties == null)
                throw new ArgumentNullException("properties");

            // Subscribing right after AddChild puts each log both in Logs and in the forwarded
            // events. A missing key throws before any later log is created.
            Config = AddChild(new EventLog(device, properties["CID=7;LN=0.0.21.0.129.255;Att=2"]));
            Config.Changed += OnEventLogChanged;
            Monitor = AddChild(new EventLog(device, properties["CID=7;LN=1.0.99.97.0.255;Att=2"]));
            Monitor.Changed += OnEventLogChanged;
            Unerasable = AddChild(new EventLog(device, properties["CID=7;LN=0.0.21.0.131.255;Att=2"]));
            Unerasable.Changed += OnEventLogChanged;
            Trap = AddChild(new EventLog(device, properties["CID=7;LN=0.0.21.0.133.255;Att=2"]));
            Trap.Changed += OnEventLogChanged;
            Communication = AddChild(new EventLog(device, properties["CID=7;LN=0.0.21.0.134.255;Att=2"]));
            Communication.Changed += OnEventLogChanged;
        }
    }
}
