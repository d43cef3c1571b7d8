/*
 * Extends the common meter parameters with attributes that only the C07 and the C04 meters have.
 * Each constructor first lets MeterCommonParameters register the shared attributes. It then
 * registers its own through AddParameter, taking each property from the dictionary by its DLMS
 * address key. A missing key makes the dictionary indexer throw.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Valnevia.Swift.Model.Objects.Devices.Accounting;
using Valnevia.Swift.Model.Objects.Devices.Common;
using Valnevia.Swift.Model.Objects.Devices.Energy;
using Valnevia.Swift.Model.Objects.Devices.Events;
using Valnevia.Swift.Model.Objects.Devices.Interfaces;
using Valnevia.Swift.Model.Objects.Devices.Measures;
using Valnevia.Swift.Model.Objects.Devices.Monitoring;
using Valnevia.Swift.Model.Objects.Devices.Profile;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Valnevia.Swift.Model.Objects.Devices.State;
using Valnevia.Swift.Model.Objects.Devices.Tariffs;
using Grid;
using Valnevia.Swift.Model.DLMS;
using VELRENIA.Model.DLMS;
using NLog;
using Valnevia.Services.Space.Logic;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices
{
    public class ValneviaC07CommonParameters : MeterCommonParameters
    {
        /// <summary>
        /// The voltage and current coefficients are each split into a numerator attribute and a
        /// denominator attribute.
        /// </summary>
        public TypedParameter<int> CoefUDenominator { get; }
        public TypedParameter<int> CoefUNumerator { get; }
        public TypedParameter<int> CoefIDenominator { get; }
        public TypedParameter<int> CoefINumerator { get; }
        public TypedParameter<InclusionScheme> InclusionScheme { get; }

        internal ValneviaC07CommonParameters(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            :
            base(device, properties)
        {
            CoefUDenominator = this.AddParameter<int>(device,
                                                    properties["CID=1;LN=1.0.0.4.6.255;Att=2"]);
            CoefUNumerator = this.AddParameter<int>(device,
                properties["CID=1;LN=1.0.0.4.3.255;Att=2"]);
            CoefIDenominator = this.AddParameter<int>(device,
                                            properties["CID=1;LN=1.0.0.4.5.255;Att=2"]);
            CoefINumerator = this.AddParameter<int>(device,
                                                             properties["CID=1;LN=1.0.0.4.2.255;Att=2"]);
            InclusionScheme = this.AddParameter<InclusionScheme>(device,
                                                 properties["CID=1;LN=0.0.96.50.0.255;Att=2"]);
        }
    }

    public class ValneviaC04CommonParameters : MeterCommonParameters
    {
        public TypedParameter<Phase> PhaseForOutputAndLED { get; }
        public TypedParameter<SignalWrongPhasingType> SignalWrongPhasing { get; }

        internal ValneviaC04CommonParameters(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : 
            base(device, properties)
        {
            // The typed parameters convert the stored values to Phase and SignalWrongPhasingType.
            // The two addresses differ only in the fifth group, .3 and .4.
            PhaseForOutputAndLED = this.AddParameter<Phase>(device,
                                         properties["CID=1;LN=1.0.128.1.3.255;Att=2"]);
            SignalWrongPhasing = this.AddParameter<SignalWrongPhasingType>(device,
                                         properties["CID=1;LN=1.0.128.1.4.255;Att=2"]);
        }
    }
}
