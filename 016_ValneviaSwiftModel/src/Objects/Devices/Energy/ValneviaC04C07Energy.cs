/*
 * Extends the base energy model with thirty-six per-phase double parameters on top of the twelve
 * that the Energy constructor creates. The base constructor runs first, so the property dictionary
 * must hold every base key as well as every key here, and any missing key throws
 * KeyNotFoundException. Two concrete subclasses reuse this constructor unchanged and add nothing,
 * so both read exactly the same set of keys.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Energy
{
    /// <summary>
    /// Every property is filled only in the constructor below, and the setters are private. Adding
    /// a parameter therefore means adding both a property and a matching key lookup there.
    /// </summary>
    public class ValneviaC04C07Energy : Energy
    {
        /// <summary>
        /// The phase A block has one unnumbered parameter and four numbered 1 to 4, the same shape
        /// as PE to PE4 in Energy. The B and C blocks below repeat this shape.
        /// </summary>
        public TypedParameter<double> PEPhaseA { get; private set; }
        public TypedParameter<double> PEPhaseA1 { get; private set; }
        public TypedParameter<double> PEPhaseA2 { get; private set; }
        public TypedParameter<double> PEPhaseA3 { get; private set; }
        public TypedParameter<double> PEPhaseA4 { get; private set; }

        public TypedParameter<double> PEPhaseB { get; private set; }
        public TypedParameter<double> PEPhaseB1 { get; private set; }
        public TypedParameter<double> PEPhaseB2 { get; private set; }
        public TypedParameter<double> PEPhaseB3 { get; private set; }
        public TypedParameter<double> PEPhaseB4 { get; private set; }

        public TypedParameter<double> PEPhaseC { get; private set; }
        public TypedParameter<double> PEPhaseC1 { get; private set; }
        public TypedParameter<double> PEPhaseC2 { get; private set; }
        public TypedParameter<double> PEPhaseC3 { get; private set; }
        public TypedParameter<double> PEPhaseC4 { get; private set; }

        /// <summary>
        /// The three PI phase blocks use the same five-parameter shape as the PE blocks.
        /// </summary>
        public TypedParameter<double> PIPhaseA { get; private set; }
        public TypedParameter<double> PIPhaseA1 { get; private set; }
        public TypedParameter<double> PIPhaseA2 { get; private set; }
        public TypedParameter<double> PIPhaseA3 { get; private set; }
        public TypedParameter<double> PIPhaseA4 { get; private set; }

        public TypedParameter<double> PIPhaseB { get; private set; }
        public TypedParameter<double> PIPhaseB1 { get; private set; }
        public TypedParameter<double> PIPhaseB2 { get; private set; }
        public TypedParameter<double> PIPhaseB3 { get; private set; }
        public TypedParameter<double> PIPhaseB4 { get; private set; }

        public TypedParameter<double> PIPhaseC { get; private set; }
        public TypedParameter<double> PIPhaseC1 { get; private set; }
        public TypedParameter<double> PIPhaseC2 { get; private set; }
        public TypedParameter<double> PIPhaseC3 { get; private set; }
        public TypedParameter<double> PIPhaseC4 { get; private set; }

        /// <summary>
        /// QE and QI have a single parameter per phase with no numbered variants, matching the base
        /// class, which also holds only QE and QI.
        /// </summary>
        public TypedParameter<double> QEPhaseA { get; private set; }
        public TypedParameter<double> QEPhaseB { get; private set; }
        public TypedParameter<double> QEPhaseC { get; private set; }
        public TypedParameter<double> QIPhaseA { get; private set; }
        public TypedParameter<double> QIPhaseB { get; private set; }
        public TypedParameter<double> QIPhaseC { get; private set; }

        /// <summary>
        /// Keys are read in declaration order. Because the indexer throws on the first absent key,
        /// the parameters after it are never created and the object is never returned.
        /// </summary>
        internal ValneviaC04C07Energy(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            // The phase A keys use 21 in the third LN group, where the base PE uses 1. Phase B
            // uses 41 and phase C uses 61, and the fifth group again runs from 0 to 4.
            PEPhaseA = AddParameter<double>(device, properties["CID=3;LN=1.0.21.8.0.255;Att=2"]);
            PEPhaseA1 = AddParameter<double>(device, properties["CID=3;LN=1.0.21.8.1.255;Att=2"]);
            PEPhaseA2 = AddParameter<double>(device, properties["CID=3;LN=1.0.21.8.2.255;Att=2"]);
            PEPhaseA3 = AddParameter<double>(device, properties["CID=3;LN=1.0.21.8.3.255;Att=2"]);
            PEPhaseA4 = AddParameter<double>(device, properties["CID=3;LN=1.0.21.8.4.255;Att=2"]);

            PEPhaseB = AddParameter<double>(device, properties["CID=3;LN=1.0.41.8.0.255;Att=2"]);
            PEPhaseB1 = AddParameter<double>(device, properties["CID=3;LN=1.0.41.8.1.255;Att=2"]);
            PEPhaseB2 = AddParameter<double>(device, properties["CID=3;LN=1.0.41.8.2.255;Att=2"]);
            PEPhaseB3 = AddParameter<double>(device, properties["CID=3;LN=1.0.41.8.3.255;Att=2"]);
            PEPhaseB4 = AddParameter<double>(device, properties["CID=3;LN=1.0.41.8.4.255;Att=2"]);

            PEPhaseC = AddParameter<double>(device, properties["CID=3;LN=1.0.61.8.0.255;Att=2"]);
            PEPhaseC1 = AddParameter<double>(device, properties["CID=3;LN=1.0.61.8.1.255;Att=2"]);
            PEPhaseC2 = AddParameter<double>(device, properties["CID=3;LN=1.0.61.8.2.255;Att=2"]);
            PEPhaseC3 = AddParameter<double>(device, properties["CID=3;LN=1.0.61.8.3.255;Att=2"]);
            PEPhaseC4 = AddParameter<double>(device, properties["CID=3;LN=1.0.61.8.4.255;Att=2"]);

            // The PI phase keys use 22, 42 and 62 in the third group, set against group 2 of the
            // base PI keys.
            PIPhaseA = AddParameter<double>(device, properties["CID=3;LN=1.0.22.8.0.255;Att=2"]);
            PIPhaseA1 = AddParameter<double>(device, properties["CID=3;LN=1.0.22.8.1.255;Att=2"]);
            PIPhaseA2 = AddParameter<double>(device, properties["CID=3;LN=1.0.22.8.2.255;Att=2"]);
            PIPhaseA3 = AddParameter<double>(device, properties["CID=3;LN=1.0.22.8.3.255;Att=2"]);
            PIPhaseA4 = AddParameter<double>(device, properties["CID=3;LN=1.0.22.8.4.255;Att=2"]);

            PIPhaseB = AddParameter<double>(device, properties["CID=3;LN=1.0.42.8.0.255;Att=2"]);
            PIPhaseB1 = AddParameter<double>(device, properties["CID=3;LN=1.0.42.8.1.255;Att=2"]);
            PIPhaseB2 = AddParameter<double>(device, properties["CID=3;LN=1.0.42.8.2.255;Att=2"]);
            PIPhaseB3 = AddParameter<double>(device, properties["CID=3;LN=1.0.42.8.3.255;Att=2"]);
            PIPhaseB4 = AddParameter<double>(device, properties["CID=3;LN=1.0.42.8.4.255;Att=2"]);

            PIPhaseC = AddParameter<double>(device, properties["CID=3;LN=1.0.62.8.0.255;Att=2"]);
            PIPhaseC1 = AddParameter<double>(device, properties["CID=3;LN=1.0.62.8.1.255;Att=2"]);
            PIPhaseC2 = AddParameter<double>(device, properties["CID=3;LN=1.0.62.8.2.255;Att=2"]);
            PIPhaseC3 = AddParameter<double>(device, properties["CID=3;LN=1.0.62.8.3.255;Att=2"]);
            PIPhaseC4 = AddParameter<double>(device, properties["CID=3;LN=1.0.62.8.4.255;Att=2"]);

            // The QE phase keys use 23, 43 and 63 in the third group, each with 0 in the fifth
            // group only.
            QEPhaseA = AddParameter<double>(device, properties["CID=3;LN=1.0.23.8.0.255;Att=2"]);
            QEPhaseB = AddParameter<double>(device, properties["CID=3;LN=1.0.43.8.0.255;Att=2"]);
            QEPhaseC = AddParameter<double>(device, properties["CID=3;LN=1.0.63.8.0.255;Att=2"]);

            // The QI phase keys use 24, 44 and 64, set against group 4 of the base QI key.
            QIPhaseA = AddParameter<double>(device, properties["CID=3;LN=1.0.24.8.0.255;Att=2"]);
            QIPhaseB = AddParameter<double>(device, properties["CID=3;LN=1.0.44.8.0.255;Att=2"]);
            QIPhaseC = AddParameter<double>(device, properties["CID=3;LN=1.0.64.8.0.255;Att=2"]);
        }
    }
}
