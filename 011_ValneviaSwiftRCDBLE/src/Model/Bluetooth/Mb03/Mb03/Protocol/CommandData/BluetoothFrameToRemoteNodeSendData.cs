/*
 * Holds a connection descriptor and a payload, and flattens them into one array with the
 * descriptor first.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData
{
    // Это промежуточная команда, НЕ команда частично реализованного протокола (т.е. без метода TryParse)
    internal class BluetoothFrameToRemoteNodeSendData
    {
        /// <summary>
        /// Stores the payload memory as given; nothing is copied until ToArray.
        /// </summary>
        public BluetoothFrameToRemoteNodeSendData(byte connectionDescriptor, ReadOnlyMemory<byte> bytes)
        {
            ConnectionDescriptor = connectionDescriptor;
            Bytes = bytes;
        }

        public byte ConnectionDescriptor { get; }
        public ReadOnlyMemory<byte> Bytes { get; }

        /// <summary>
        /// Allocates one extra byte for the descriptor, so descriptor 5 with payload AA BB yields
        /// 05 AA BB.
        /// </summary>
        public byte[] ToArray()
        {
            var bytes = new byte[Bytes.Length+1];
            var span = Bytes.Span;
            bytes[0] = ConnectionDescriptor;
            for (int i = 0; i < Bytes.Length; i++) bytes[i + 1] = span[i];
            return bytes;
        }
    }
}
