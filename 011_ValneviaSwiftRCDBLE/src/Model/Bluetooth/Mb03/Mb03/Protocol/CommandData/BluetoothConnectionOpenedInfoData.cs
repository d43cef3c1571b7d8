/*
 * Parses the 15-byte payload the module sends when a BLE connection opens into read-only fields.
 * Connection keeps it as Info and uses its descriptor to match later frames and close reports to
 * that connection.
 */
using Valnevia.Swift.Utils.Helpers;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData
{
    public class BluetoothConnectionOpenedInfoData
    {
        private const int Size = 15;

        public BluetoothConnectionOpenedInfoData(ReadOnlyMemory<byte> bytes)
        {
            // Any length other than exactly 15 throws ProtocolException before any field is read,
            // so the fixed offsets below stay in range.
            if (bytes.Length != Size) throw new ProtocolException($"{nameof(BluetoothConnectionOpenedInfoData)} не совпадает размер. Ожидается {Size}, факт = {bytes.Length}");
            var span = bytes.Span;
            ConnectionDescriptor = span[0];
            // The address begins at byte 1 and the binding descriptor sits at byte 7, so the
            // address occupies bytes 1-6.
            Address = new BleAddress(span, 1);
            BindingDescriptor = span[7];
            // MaxFrameSize reads bytes 8-9, ChannelType reads byte 10.
            // The timeout is bytes 11-14.
            MaxFrameSize = BitConverter.ToUInt16(span.Slice(8, 2));
            ChannelType = (ChannelTypeId)span[10];
            RestIdleTimeoutSec = BitConverter.ToUInt32(span.Slice(11, 4));
        }

        public byte ConnectionDescriptor { get; }
        public BleAddress Address { get; }
        public byte BindingDescriptor { get; }
        public ushort MaxFrameSize { get; }
        public ChannelTypeId ChannelType { get; }
        public uint RestIdleTimeoutSec { get; }

        public override string ToString() => $"Дескриптор соединения '{ConnectionDescriptor}', Адрес '{Address.ToArray().ToHexString(" ")}', Дескриптор привязки '{BindingDescriptor}', Максимальный размер кадра='{MaxFrameSize}', ID канала связи '{ChannelType}', Остаток таймаута простоя ='{RestIdleTimeoutSec}'";
    }
}
