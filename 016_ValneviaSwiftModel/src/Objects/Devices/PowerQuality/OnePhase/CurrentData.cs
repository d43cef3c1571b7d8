/*
 * One-phase power quality readings: frequency and its deviation, plus three voltage deviation
 * values.
 */
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;

#pragma warning disable 1591
#pragma warning disable 1570

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.OnePhase
{
    public class CurrentData : BaseObject
    {
        /// <summary>
        /// Each value is attribute 2 of a class-1 object; the logical names run from
        /// 1.0.128.59.1.255 to 1.0.128.63.1.255. An absent key throws on lookup.
        /// </summary>
        internal CurrentData(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device.DeviceObject)
        {
            this.Frequency = AddParameter<double>(device, properties["CID=1;LN=1.0.128.59.1.255;Att=2"]);
            this.FrequencyDeviation = AddParameter<double>(device,properties["CID=1;LN=1.0.128.60.1.255;Att=2"]);
            this.UNegativeDeviation = AddParameter<double>(device,properties["CID=1;LN=1.0.128.61.1.255;Att=2"]);
            this.UPositiveDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.62.1.255;Att=2"]);
            this.USteadyDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.63.1.255;Att=2"]);
        }

        public TypedParameter<double> Frequency { get; private set; }

        public TypedParameter<double> FrequencyDeviation { get; private set; }

        public TypedParameter<double> UNegativeDeviation { get; private set; }

        public TypedParameter<double> UPositiveDeviation { get; private set; }

        public TypedParameter<double> USteadyDeviation { get; private set; }
    }
}
#pragma warning restore 1030
#pragma warning restore 1570
