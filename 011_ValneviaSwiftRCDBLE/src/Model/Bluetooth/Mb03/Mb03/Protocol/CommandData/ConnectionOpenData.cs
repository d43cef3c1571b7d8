/*
 * Builds the 8-byte connection-open payload that FrameFactory places in a 0x33 command frame:
 * address in bytes 0-5, address type at byte 6, PHY at byte 7.
 */
using Valnevia.Swift.Utils.Helpers;
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData
{
    public class ConnectionOpenData
    {
        public ConnectionOpenData(BleAddress address, AddressType addressType, PrimaryPhy phy)
        {
            Address = address;
            AddressType = addressType;
            Phy = phy;
        }

        public BleAddress Address { get; }
        public AddressType AddressType { get; }
        public PrimaryPhy Phy { get; }

        /// <summary>
        /// The buffer must have 8 free bytes starting at offset. The return value is the index just
        /// past them, so offset 10 returns 18.
        /// </summary>
        public int Serialize(byte[] buffer, int offset)
        {
            Address.Write(buffer, offset);
            buffer[offset + 6] = (byte)AddressType;
            buffer[offset + 7] = (byte)Phy;
            return offset + 8;
        }
        public byte[] ToArray()
        {
            var bytes = new byte[8];
            Serialize(bytes, 0);
            return bytes;
        }
    }
}
