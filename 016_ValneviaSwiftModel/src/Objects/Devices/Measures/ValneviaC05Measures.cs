/*
 * Extends the base measures for this device type with three more measures, each added from one
 * attribute-2 key of the property map.
 */
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.Objects.Devices.Measures.MonitorMeasures;

namespace Valnevia.Swift.Model.Objects.Devices.Measures
{
    public class ValneviaC05Measures : Measures
    {
		#region Properties
        public Measure Idiff { get; }
		public Measure In { get; }
		public Measure UAfterRelay { get; }
        #endregion
        /// <summary>
        /// Takes the concrete device type rather than the general Device, so these measures are
        /// built only for that type.
        /// </summary>
        internal ValneviaC05Measures(ValneviaC05 device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
		{
			UAfterRelay = this.AddMeasure (properties, "CID=3;LN=1.0.32.7.128.255;Att=2");
			Idiff = this.AddMeasure (properties, "CID=3;LN=1.0.31.7.128.255;Att=2");
			In = this.AddMeasure (properties, "CID=3;LN=1.0.91.7.0.255;Att=2");
        }
    }
}
