/*
 * Groups a device's event logs as children of a BaseObject on device.DeviceObject and forwards
 * each child's Changed event through a single Changed event of its own. The base constructor adds
 * only the Registration log. Derived classes add more logs with AddChild and must subscribe
 * OnEventLogChanged to each one, or that log's changes are not forwarded. Logs and GetEventLog
 * scan Children on every call instead of keeping a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Thread.Utils;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Events
{
    public class EventLogs : BaseObject
    {
        public event EventHandler<TypedEventArgs<EventLog>> Changed;

        public EventLog Registration { get; }

        /// <summary>
        /// Returns null when no child EventLog has a matching address.
        /// </summary>
        public EventLog GetEventLog(ParameterAddress eventLog) => Children.FirstOrDefault(c => c is EventLog && (c as EventLog).Address == eventLog) as EventLog;

        public void ClearEventsLog()
        {
            // Clears every child log, including those added by derived classes, because Logs is
            // computed from Children.
            foreach (var log in Logs)
            {
                log.Clear();
            }
        }

        public IEnumerable<EventLog> Logs => Children.Where(c => c is EventLog).Cast<EventLog>();

        /// <summary>
        /// True when there are no logs at all, since All over an empty sequence returns true.
        /// </summary>
        public bool IsClean => Logs.All(l => l.IsClean);

        internal EventLogs(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device.DeviceObject)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (properties == null)
                throw new ArgumentNullException("properties");

            Registration = AddChild(new EventLog(device, properties["CID=7;LN=1.0.99.98.0.255;Att=2"]));
            Registration.Changed += OnEventLogChanged;
        }

        protected void OnEventLogChanged(object sender, TypedEventArgs<EventLog> e)
        {
            // The null test skips Raise when nobody is subscribed; the child's event arguments are
            // passed on unchanged.
            if (Changed != null)
                e.Raise(this, ref Changed);
        }
    }
}
