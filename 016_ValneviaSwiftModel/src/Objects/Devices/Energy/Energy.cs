/*
 * Wraps a device's energy registers as a BaseObject built on device.SourceObject and turns twelve
 * entries of a property dictionary into typed double parameters. The constructor looks up each
 * entry by an exact key string and passes it, with the device, to AddParameter. The setters are
 * private, so the set of parameters is fixed once construction ends. Derived meter classes run
 * this constructor first and then add their own parameters.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Energy
{
    public class Energy : BaseObject
    {
        public TypedParameter<double> PE { get; private set; }
        public TypedParameter<double> PE1 { get; private set; }
        public TypedParameter<double> PE2 { get; private set; }
        public TypedParameter<double> PE3 { get; private set; }
        public TypedParameter<double> PE4 { get; private set; }
        public TypedParameter<double> PI { get; private set; }
        public TypedParameter<double> PI1 { get; private set; }
        public TypedParameter<double> PI2 { get; private set; }
        public TypedParameter<double> PI3 { get; private set; }
        public TypedParameter<double> PI4 { get; private set; }
        public TypedParameter<double> QE { get; private set; }
        public TypedParameter<double> QI { get; private set; }

        /// <summary>
        /// Lookups use the dictionary indexer, so a missing key throws KeyNotFoundException and
        /// stops construction; properties must hold all twelve keys.
        /// </summary>
        internal Energy(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device.SourceObject)
        {
            // The five PE keys differ only in the fifth LN group: 0 for PE and 1 to 4 for PE1 to
            // PE4. The PI block below follows the same pattern.
            PE = AddParameter<double>(device, properties["CID=3;LN=1.0.1.8.0.255;Att=2"]);
            PE1 = AddParameter<double>(device, properties["CID=3;LN=1.0.1.8.1.255;Att=2"]);
            PE2 = AddParameter<double>(device, properties["CID=3;LN=1.0.1.8.2.255;Att=2"]);
            PE3 = AddParameter<double>(device, properties["CID=3;LN=1.0.1.8.3.255;Att=2"]);
            PE4 = AddParameter<double>(device, properties["CID=3;LN=1.0.1.8.4.255;Att=2"]);

            PI = AddParameter<double>(device, properties["CID=3;LN=1.0.2.8.0.255;Att=2"]);
            PI1 = AddParameter<double>(device, properties["CID=3;LN=1.0.2.8.1.255;Att=2"]);
            PI2 = AddParameter<double>(device, properties["CID=3;LN=1.0.2.8.2.255;Att=2"]);
            PI3 = AddParameter<double>(device, properties["CID=3;LN=1.0.2.8.3.255;Att=2"]);
            PI4 = AddParameter<double>(device, properties["CID=3;LN=1.0.2.8.4.255;Att=2"]);

            QE = AddParameter<double>(device, properties["CID=3;LN=1.0.3.8.0.255;Att=2"]);
            QI = AddParameter<double>(device, properties["CID=3;LN=1.0.4.8.0.255;Att=2"]);
        }
    }
}
