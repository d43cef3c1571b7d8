/*
 * Common power accounting parameters, each bound to a device property found by a "CID;LN;Att"
 * address key. Subclasses extend these through constructor chaining.
 */
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;
#pragma warning disable 1591
#pragma warning disable 1570

namespace Valnevia.Swift.Model.Objects.Devices.Accounting
{
    public class ElectricPowerParameters : BaseObject
    {
        public TypedParameter<int> IntegrationPeriod { get; }

        public TypedParameter<double> SortingMethod { get; }

        public TypedParameter<double> CurrentNumberSlices { get; }

        public TypedParameter<double> MaxNumberSlices { get; }

        public TypedParameter<bool> ModuloAccount { get;}

        /// <summary>
        /// Four values are attributes 4, 5, 7 and 8 of one class-7 profile object. In DLMS these
        /// are the capture period, the sort method, the entries in use and the maximum profile
        /// entries. The modulo flag is a separate class-1 value. Any key that is absent from the
        /// dictionary throws on lookup.
        /// </summary>
        internal ElectricPowerParameters(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device.DeviceObject)
        {
            this.IntegrationPeriod = AddParameter<int>(device, properties["CID=7;LN=1.0.99.1.0.255;Att=4"]);
            this.SortingMethod = AddParameter<double>(device, properties["CID=7;LN=1.0.99.1.0.255;Att=5"]);
            this.CurrentNumberSlices = AddParameter<double>(device, properties["CID=7;LN=1.0.99.1.0.255;Att=7"]);
            this.MaxNumberSlices = AddParameter<double>(device, properties["CID=7;LN=1.0.99.1.0.255;Att=8"]);
            this.ModuloAccount = AddParameter<bool>(device, properties["CID=1;LN=0.0.128.9.20.255;Att=2"]);
        }
    }
}
#pragma warning restore 1030
#pragma warning restore 1570
