/*
 * Power accounting parameters that add two settings to the shared ones: the LED energy source and
 * an accounting-channel setting. The channel setting is stored on the device as a bit-packed
 * integer and exposed as an AccountingChannelConfig through an encoder/decoder pair.
 */
using System.Collections.Generic;
using Grid;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;

#pragma warning disable 1591
#pragma warning disable 1570

namespace Valnevia.Swift.Model.Objects.Devices.Accounting
{
    public  class C05ElectricPowerParameters : ElectricPowerParameters
    {
        public EncodedParameter<int, AccountingChannelConfig> AccountingChannel { get; }

        public TypedParameter<EnergyForLED> EnergyForLED { get; }
        
        internal C05ElectricPowerParameters(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            this.AccountingChannel = AddParameter<int, AccountingChannelConfig>(
                device, properties["CID=1;LN=1.0.128.1.1.255;Att=2"],
                ChannelDecoder, ChannelEncoder);
            this.EnergyForLED = AddParameter<EnergyForLED>(device, properties["CID=1;LN=1.0.128.1.2.255;Att=2"]);
        }

        /// <summary>
        /// Packs the config into bits. Bit 0 is clear only for channel 0, and bit 1 is set when
        /// AutoDetect is on. For example, a nonzero channel with AutoDetect gives 1 + 2 = 3.
        /// </summary>
        private int ChannelEncoder(AccountingChannelConfig config)
        {
            return (config.Channel == 0 ? 0 : 1) + (config.AutoDetect ? 2 : 0);
        }

        /// <summary>
        /// Reverses the encoder and ignores bits above 1. For example, 3 decodes to channel 1 with
        /// AutoDetect on, and 6 decodes to channel 0 with AutoDetect on.
        /// </summary>
        private AccountingChannelConfig ChannelDecoder(int value)
        {
            return new AccountingChannelConfig
            {
                Channel = (AccountingChannel)((value & 1) == 0 ? 0 : 1),
                AutoDetect = (value & 2) == 2
            };
        }
    }
}
#pragma warning restore 1030
#pragma warning restore 1570
