/*
 * Typed power-management wrapper for the C07 device: the constructor hands every component to
 * PowerManagement, and Thresholds returns the base thresholds cast to C07RelayThresholds.
 */
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.Objects.Devices.Monitoring;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    /// <summary>
    /// Object incapsulates work with power management device object with relay.
    /// </summary>
    public class ValneviaC07PowerManagement : PowerManagement
    {
        /// <summary>
        /// Taking only C07RelayThresholds lets the Thresholds cast succeed as long as the base
        /// keeps the value passed here.
        /// </summary>
        internal ValneviaC07PowerManagement(ValneviaC07 device, 
            IReadOnlyDictionary<string, IPropertyBase> properties, 
            Relays relays, 
            IEnumerable<Parameter> measures, 
            RelaySchedule schedule,
            C07RelayThresholds thresholds) : base(device, properties, relays, measures, schedule, thresholds)
        { }

        /// <summary>
        /// Thresholds
        /// </summary>
        public new C07RelayThresholds Thresholds => (C07RelayThresholds)base.Thresholds;
    }
}
