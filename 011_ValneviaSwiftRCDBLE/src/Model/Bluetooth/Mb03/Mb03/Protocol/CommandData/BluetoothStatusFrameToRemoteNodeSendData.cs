/*
 * Reads a 3-byte status: a 16-bit request status from bytes 0-1, read by BitConverter in host byte
 * order, then the connection descriptor at byte 2. Any other length throws ProtocolException.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData
{
    internal class BluetoothStatusFrameToRemoteNodeSendData
    {
        public const int Size = 3;

        public BluetoothStatusFrameToRemoteNodeSendData(ReadOnlyMemory<byte> data)
        {
            if (data.Length != Size) throw new ProtocolException("Неправильный размер данных");
            var span = data.Span;
            RequestStatus = BitConverter.ToUInt16(span);
            ConnectionDescriptor = span[2];
        }

        public ushort RequestStatus { get; }
        public byte ConnectionDescriptor { get; }
    }
}
