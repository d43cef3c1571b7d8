/*
 * Represents one device protocol frame: a command byte, 16-bit flags packing frame type, protocol
 * version and wireless protocol, a 16-bit payload length, the payload, and a CRC-16 (CCITT-False)
 * over everything before the CRC. One constructor builds outgoing requests; the other parses and
 * validates received bytes after SLIP unescaping. Serialize produces the wire form that
 * SlipWrapper escapes and frames, and ToString passes payload decoding to SiLabFrameToStringer.
 */
using System.Diagnostics.CodeAnalysis;
using Valnevia.Swift.Utils.Helpers;
using Nito.HashAlgorithms;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol
{
    public class SiLabFrame
    {
        private static readonly CRC16 _crc16Computer = CRC16.Definition.CcittFalse.Create();
        /// <summary>
        /// 5 header bytes (command, two flag bytes, two length bytes) plus the 2-byte CRC, so a
        /// 3-byte payload gives a 10-byte frame.
        /// </summary>
        public const int MinFrameSize = 5 + 2;
        /// <summary>
        /// Caches the output of Serialize; the cache assumes Data is not changed after the first
        /// call.
        /// </summary>
        private byte[]? _serialized;


        /// <summary>
        /// Outgoing frames are always V0 requests. CRC stays 0 because only the parsing constructor
        /// sets it.
        /// </summary>
        public SiLabFrame(CommandCode command, byte[] data, WirelessProtocol protocol = WirelessProtocol.BLE)
        {
            CommandCode = command;
            WirelessProtocol = protocol;
            ProtocolVersion = ProtocolVersion.V0;
            Type = FrameType.Request;
            Data = data;
        }

        public SiLabFrame(ReadOnlySpan<byte> bytes)
        {
            if (bytes.Length < MinFrameSize) throw new SiLabFrameException($"Размер фрейма недостаточен. Минимально возможный размер = '{MinFrameSize}', фактический размер = '{bytes.Length}'");
            // The CRC is verified before any field is read, so a corrupted frame throws
            // SiLabFrameException without being decoded.
            if(!CheckCrc(bytes, out var expectedCrcBytes)) throw new SiLabFrameException("Не сошлась CRC у " + bytes.ToArray().ToHexString(" "));
            
            CommandCode = (CommandCode)bytes[0];
            (Type, ProtocolVersion, WirelessProtocol) = DisassembleFlags(BitConverter.ToUInt16(bytes.Slice(1)));
            
            var length = BitConverter.ToUInt16(bytes.Slice(3));
            // The declared length must exactly match the input size: length 3 requires 10 bytes,
            // and any extra or missing bytes throw.
            var actualSize = MinFrameSize + length;
            if (actualSize != bytes.Length) throw new SiLabFrameException($"Ошибка фрейма. Ожидаемый размер = '{actualSize}', фактический размер = '{bytes.Length}'");
            
            Data = bytes.Slice(5, length).ToArray();
            CRC = BitConverter.ToUInt16(expectedCrcBytes);
        }

        public CommandCode CommandCode { get; }
        public ProtocolVersion ProtocolVersion { get; }
        public FrameType Type { get; }
        public WirelessProtocol WirelessProtocol { get; }
        public ushort Length => (ushort)Data.Length;
        public byte[] Data { get; }
        public ushort CRC { get; }
        
        public ushort FullLength => (ushort)(MinFrameSize + Data.Length); 
        

        public override string ToString()
        {
            var dataToString = SiLabFrameToStringer.DataToString(this);
            return $"Команда = {CommandCode}, Флаги = {ProtocolVersion}, {Type}, {WirelessProtocol}, Длина Данных = {Length},\r\n{dataToString}";
        }

        public byte[] Serialize()
        {
            if (_serialized != null) return _serialized;
            var buffer = new byte[5 + Data.Length + 2];
            buffer[0] = (byte)CommandCode;
            // Flags hold frame type in bits 0-1, protocol version in bits 2-4 and wireless
            // protocol in bits 5-6. Type value 1 with wireless value 1 gives 1 + 32 = 0x21,
            // written low byte first as 21 00.
            ushort flags = (byte)Type;
            flags += (ushort)((byte)ProtocolVersion << 2);
            flags += (ushort)((byte)WirelessProtocol << 5);
            buffer[1] = (byte)((flags & 0x00FF) >> 0);
            buffer[2] = (byte)((flags & 0xFF00) >> 8);

            // Length is also written low byte first, matching the BitConverter read in the parsing
            // constructor on little-endian hosts.
            buffer[3] = (byte)((Length & 0x00FF) >> 0);
            buffer[4] = (byte)((Length & 0xFF00) >> 8);
            Array.Copy(Data, 0, buffer, 5, Data.Length);
            // The CRC covers the header and payload and is appended as the two bytes the hash
            // returns, in that order.
            var crc = _crc16Computer.ComputeHash(buffer, 0, buffer.Length - 2);
            buffer[buffer.Length-2] = crc[0];
            buffer[buffer.Length-1] = crc[1];
            _serialized = buffer;
            return buffer;
        }

        /// <summary>
        /// Writes the same layout as Serialize into a caller-supplied buffer, which needs
        /// FullLength bytes from offset. Nothing is cached, and the return value is the starting
        /// offset.
        /// </summary>
        public int SerializeTo(byte[] buffer, int offset)
        {
            buffer[offset + 0] = (byte)CommandCode;
            var flags = GetFlags();
            buffer[offset + 1] = (byte)((flags & 0x00FF) >> 0);
            buffer[offset + 2] = (byte)((flags & 0xFF00) >> 8);

            buffer[offset + 3] = (byte)((Length & 0x00FF) >> 0);
            buffer[offset + 4] = (byte)((Length & 0xFF00) >> 8);
            Array.Copy(Data, 0, buffer, offset + 5, Data.Length);
            var crc = _crc16Computer.ComputeHash(buffer, offset, Data.Length + 5);
            Array.Copy(crc, 0, buffer, offset + Length + 5, crc.Length);
            return offset;
        }

        private ushort GetFlags()
        {
            ushort flags = (byte)Type;
            flags += (ushort)((byte)ProtocolVersion << 2);
            flags += (ushort)((byte)WirelessProtocol << 5);

            return flags;
        }

        private static (FrameType typeVal, ProtocolVersion protocolVersion, WirelessProtocol wirelessProtocol) DisassembleFlags(ushort flags)
        {
            var frameType = (FrameType)(flags & 0x0003); // 0b0000_0011
            var protocolVersion = (ProtocolVersion)((flags >> 2) & 0x0007);
            var wirelessProtocol = (WirelessProtocol)((flags >> 5) & 0x0003); // 0b0000_0011
            return new(frameType, protocolVersion, wirelessProtocol);
        }

        /// <summary>
        /// Вычисляем CRC данных и сверяем с CRC исходных данных
        /// </summary>
        /// <param name="expected">В методе инициализируем переменную данными CRC, даже если возвращаем false</param>
        /// <exception cref="InvalidOperationException"></exception>
        private static bool CheckCrc(ReadOnlySpan<byte> bytes, out byte[] expected)
        {
            expected = new byte[2];
            if (_crc16Computer.TryComputeHash(bytes[..^2], expected, out _) is false)
            {
                throw new InvalidOperationException("Не смог вычислить crc");
            }
            // The computed CRC is compared with the trailing two bytes; on success, CRC later
            // holds that same value.
            var actual = bytes.Slice(bytes.Length - 2, 2);
            return expected.AsSpan().SequenceEqual(actual);
        }
    }
}
