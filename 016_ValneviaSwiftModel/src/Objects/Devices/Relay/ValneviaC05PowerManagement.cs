namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    using System.Collections.Generic;
    using Monitoring;

    /// <summary>
    /// Object incapsulates work with power management device object with relay.
    /// </summary>
    public class ValneviaC05PowerManagement : PowerManagement
    {
        /// <summary>
        /// Requires C05 thresholds so that the typed Thresholds cast stays valid.
        /// </summary>
        internal ValneviaC05PowerManagement(ValneviaC05 device, 
            IReadOnlyDictionary<string, IPropertyBase> properties, 
            Relays relays, 
            IEnumerable<Parameter> measures, 
            RelaySchedule schedule,
            C05RelayThresholds thresholds) : base(device, properties, relays, measures, schedule, thresholds)
        { }

        /// <summary>
        /// Thresholds
        /// </summary>
        public new C05RelayThresholds Thresholds => (C05RelayThresholds)base.Thresholds;
    }
}
