/*
 * Splits a frame received from a remote node into three parts: the connection descriptor at byte
 * 0, the channel type at byte 1, and the remaining payload. Connection either queues that payload
 * or hands it to a waiting receiver.
 */
using Valnevia.Swift.Utils.Helpers;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData
{
    public class BluetoothFrameFromRemoteNodeData
    {
        private const int MinSize = 2;

        public BluetoothFrameFromRemoteNodeData(ReadOnlyMemory<byte> data)
        {
            if (data.Length < MinSize) throw new ProtocolException("Данных меньше чем ожидается");
            var span = data.Span;
            ConnectionDescriptor = span[0];
            ChannelId =  (ChannelTypeId)span[1];
            // Slice does not copy the bytes. With exactly two input bytes the payload is empty.
            Data = data.Slice(2);
        }

        public byte ConnectionDescriptor { get; }
        public ChannelTypeId ChannelId { get; }
        public ReadOnlyMemory<byte> Data { get; }

        public override string ToString() => $"{nameof(ConnectionDescriptor)}={ConnectionDescriptor}, {nameof(ChannelId)}={ChannelId}, Data={Data.Span.ToHexString(" ")}";
    }
}
