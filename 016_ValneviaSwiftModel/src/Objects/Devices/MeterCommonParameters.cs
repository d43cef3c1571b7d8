/*
 * Extends the common device parameters with meter-specific settings and a current-tariff value.
 * The base constructor binds the shared parameters first; this one then binds the meter parameters
 * and a private raw byte[] tariff parameter. Whenever that raw parameter changes, it is
 * deserialized into a reused tariff object and the tariff number is copied into a fake parameter.
 * Consumers can then read the number without decoding the bytes themselves.
 */
using System;
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices.Common;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices
{
    public class MeterCommonParameters : CommonParameters
    {
        #region Parameters

        public TypedParameter<int> PowerAveragingTime { get; }

        public TypedParameter<System.DateTime> VerificationTime { get; }

        public TypedParameter<int> DiscretesAveragingTime { get; }

        public TypedParameter<double> NominalU { get; }

        public TypedParameter<double> NominalI { get; }

        public TypedParameter<double> NominalIMax { get; }

        public TypedParameter<int> MeterConst { get; }

        public TypedParameter<WorkMode> Mode { get; }

        public TypedParameter<WorkMode> ClockMode { get; }

        public FakeParameter FakeCurrentTariffNumber { get; }
        #endregion Parameters

        /// <summary>
        /// Reused deserialization target; each Parse overwrites it from the current raw bytes.
        /// </summary>
        VELRENIA.Model.DLMS.CurrentTariff _currentTariff;

        internal MeterCommonParameters(Device device,
                              IReadOnlyDictionary<string, IPropertyBase> properties)
            :
            base(device, properties)
        {
            PowerAveragingTime = AddParameter<int>(device,
                                                   properties["CID=1;LN=1.0.0.8.0.255;Att=2"]);
            VerificationTime = AddParameter<System.DateTime>(device, properties["CID=1;LN=0.0.96.2.5.255;Att=2"]);
            DiscretesAveragingTime = AddParameter<int>(device,
                                                       properties["CID=1;LN=1.0.0.8.2.255;Att=2"]);
            NominalU = AddParameter<double>(device,
                                            properties["CID=3;LN=1.0.0.6.0.255;Att=2"]);
            NominalI = AddParameter<double>(device,
                                            properties["CID=3;LN=1.0.0.6.1.255;Att=2"]);
            NominalIMax = AddParameter<double>(device,
                                               properties["CID=3;LN=1.0.0.6.3.255;Att=2"]);
            MeterConst = AddParameter<int>(device,
                                           properties["CID=1;LN=1.0.0.3.0.255;Att=2"]);
            Mode = AddParameter<WorkMode>(device,
                                          properties["CID=1;LN=1.0.128.1.0.255;Att=2"]);
            ClockMode = AddParameter<WorkMode>(device,
                                               properties["CID=1;LN=0.0.128.1.0.255;Att=2"]);

            _currentTariff = new VELRENIA.Model.DLMS.CurrentTariff();
            CurrentTariff = AddParameter<byte[]>(device,
                                          properties["CID=6;LN=0.0.14.0.0.255;Att=4"]);
            // Subscribing keeps FakeCurrentTariffNumber in step with every later change of the raw
            // tariff value.
            CurrentTariff.Changed += CurrentTariffChanged;

            // The fake parameter is built on the same device and source property as the raw tariff
            // parameter, but it carries the decoded number.
            FakeCurrentTariffNumber = AddParameter<FakeParameter>(new FakeParameter(CurrentTariff.Device, CurrentTariff.SourceProperty));

            // One initial parse is needed because Changed reports only later changes; it comes
            // last, after both _currentTariff and FakeCurrentTariffNumber exist.
            Parse();
        }

        private void CurrentTariffChanged(object sender, ParameterChangedEventArgs e)
        {
            Parse();
        }

        private void Parse()
        {
            // Decoding always starts at offset 0 of the raw value.
            _currentTariff.Deserialize(CurrentTariff.Value, 0);
            FakeCurrentTariffNumber.Value = _currentTariff.Number;
        }

        TypedParameter<byte[]> CurrentTariff { get; set; }
    }
}
