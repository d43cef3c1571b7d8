/*
 * Adds one packed line-format parameter to the RS485 settings and exposes it as an RS485Config
 * through the two converters below.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class RS485MK : RS485
    {

        public EncodedParameter<int, RS485Config> Config { get; }

        internal RS485MK(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
        {
            Config = AddParameter<int, RS485Config>(device, properties["CID=1;LN=0.0.128.7.1.255;Att=2"], ToRsConfig, FromRsConfig);
        }

        private int FromRsConfig(RS485Config config)
        {
            // Data bits go in bits 0-1, stop bits in bit 2 and parity in bits 3-4, so 3, 1 and 2
            // give 3 | 4 | 16 = 23.
            return (int)config.DataBits | (int)config.StopBits << 2 | (int)config.Parity << 3;
        }

        private RS485Config ToRsConfig(int data)
        {
            RS485Config config;
            // The masks reverse the packing: 23 gives data bits 3, stop bits 1 and parity 2.
            config.DataBits = (DataBits)(data & 3);
            config.StopBits = (StopBits)(data >> 2 & 1);
            config.Parity = (Parity)(data >> 3 & 3);

            return config;
        }
    }
}
