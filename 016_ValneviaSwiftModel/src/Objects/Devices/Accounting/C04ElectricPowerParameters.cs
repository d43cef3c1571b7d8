/*
 * Phase-aware power accounting parameters that add one setting to the base: which energy drives
 * the LED. That value is attribute 2 of a class-1 object, looked up in the property dictionary by
 * its address key.
 */
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;
#pragma warning disable 1591
#pragma warning disable 1570

namespace Valnevia.Swift.Model.Objects.Devices.Accounting
{
    public class C04ElectricPowerParameters : PhasesElectricPowerParameters
    {
        public TypedParameter<EnergyForLED> EnergyForLED { get; }

        internal C04ElectricPowerParameters(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            this.EnergyForLED = AddParameter<EnergyForLED>(device, properties["CID=1;LN=1.0.128.1.2.255;Att=2"]);
        }
    }
}
#pragma warning restore 1030
#pragma warning restore 1570
