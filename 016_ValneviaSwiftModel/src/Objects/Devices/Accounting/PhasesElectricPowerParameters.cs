/*
 * Adds per-phase integration periods on top of the shared power accounting parameters.
 */
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;
#pragma warning disable 1591
#pragma warning disable 1570
namespace Valnevia.Swift.Model.Objects.Devices.Accounting
{
    public  class PhasesElectricPowerParameters : ElectricPowerParameters
    {
        public TypedParameter< int> IntegrationPeriodPhaseA { get; }
        public TypedParameter<int> IntegrationPeriodPhaseB { get; }
        public TypedParameter<int> IntegrationPeriodPhaseC { get; }

        /// <summary>
        /// The base constructor binds the shared parameters first. Phases A, B and C then read
        /// attribute 4 of the profile objects ending 1, 2 and 3.
        /// </summary>
        internal PhasesElectricPowerParameters(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            this.IntegrationPeriodPhaseA = AddParameter<int>(device, properties["CID=7;LN=1.0.99.1.1.255;Att=4"]);
            this.IntegrationPeriodPhaseB = AddParameter<int>(device, properties["CID=7;LN=1.0.99.1.2.255;Att=4"]);
            this.IntegrationPeriodPhaseC = AddParameter<int>(device, properties["CID=7;LN=1.0.99.1.3.255;Att=4"]);
        }

    }
}
#pragma warning restore 1030
#pragma warning restore 1570
