/*
 * Exposes fourteen double parameters read from a device as one BaseObject on device.SourceObject.
 * The constructor looks up each parameter by its exact key in the property dictionary and passes
 * it, with the device, to AddParameter. The properties are get-only, so the set is fixed after
 * construction.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ThreePhase
{
    public class CurrentData : BaseObject
    {
        /// <summary>
        /// Every key uses CID=1 and begins with LN 1.0.128. The fourth group picks the kind (59 to
        /// 64) and the fifth separates the a, b and c variants as 1, 2 and 3. A missing key throws
        /// KeyNotFoundException, so properties must hold all fourteen keys.
        /// </summary>
        internal CurrentData(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base (device.SourceObject)
        {
            // F and FDeviation are alone in groups 59 and 60, each with 1 in the fifth group.
            F = AddParameter<double>(device, properties["CID=1;LN=1.0.128.59.1.255;Att=2"]);
            FDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.60.1.255;Att=2"]);
            UaNegativeDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.61.1.255;Att=2"]);
            UbNegativeDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.61.2.255;Att=2"]);
            UcNegativeDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.61.3.255;Att=2"]);
            UaPositiveDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.62.1.255;Att=2"]);
            UbPositiveDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.62.2.255;Att=2"]);
            UcPositiveDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.62.3.255;Att=2"]);
            UaSteadyDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.63.1.255;Att=2"]);
            UbSteadyDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.63.2.255;Att=2"]);
            UcSteadyDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.63.3.255;Att=2"]);
            // U1SteadyDeviation shares group 63 with the a, b and c variants and is told apart by
            // 4 in the fifth group.
            U1SteadyDeviation = AddParameter<double>(device, properties["CID=1;LN=1.0.128.63.4.255;Att=2"]);
            // K0 and K2 share group 64 and differ only in the fifth group, 1 and 2.
            K0 = AddParameter<double>(device, properties["CID=1;LN=1.0.128.64.1.255;Att=2"]);
            K2 = AddParameter<double>(device, properties["CID=1;LN=1.0.128.64.2.255;Att=2"]);
     }

        /// <summary>
        /// Get-only auto-properties, so they can be assigned only in the constructor above.
        /// </summary>
        public TypedParameter<double> F {get; }
        public TypedParameter<double> FDeviation {get; }
        public TypedParameter<double> UaNegativeDeviation { get; }
        public TypedParameter<double> UbNegativeDeviation { get; }
        public TypedParameter<double> UcNegativeDeviation { get; }
        public TypedParameter<double> UaPositiveDeviation { get; }
        public TypedParameter<double> UbPositiveDeviation { get; }
        public TypedParameter<double> UcPositiveDeviation { get; }
        public TypedParameter<double> UaSteadyDeviation { get; }
        public TypedParameter<double> UbSteadyDeviation { get; }
        public TypedParameter<double> UcSteadyDeviation { get; }
        public TypedParameter<double> U1SteadyDeviation { get; }
        public TypedParameter<double> K0 { get; }
        public TypedParameter<double> K2 { get; }

    }
}
