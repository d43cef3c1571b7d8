using System;
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.Objects.Devices.Monitoring;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    /// <summary>
    /// Object incapsulates work with power management device object - impulse output on meter without relay.
    /// </summary>
    [Obsolete("Please use ValneviaC05 class")]
    public class ValneviaC04PowerManagement : PowerManagement
    {
        /// <summary>
        /// Takes the C04-specific thresholds type so that the cast in Thresholds cannot fail for
        /// objects built through this constructor.
        /// </summary>
        internal ValneviaC04PowerManagement(
            ValneviaC04 device,
            IReadOnlyDictionary<string, IPropertyBase> properties,
            Relays relays,
            IEnumerable<Parameter> measures,
            RelaySchedule schedule,
            C04RelayThresholds thresholds) : base(device, properties, relays, measures, schedule, thresholds)
        { }

        /// <summary>
        /// Thresholds
        /// </summary>
        public new C04RelayThresholds Thresholds => (C04RelayThresholds)base.Thresholds;
    }
}
