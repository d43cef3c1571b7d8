/*
 * Builds the fixed-size DP-01 query frames and reads values back out of replies. Every query goes
 * through Frame, which fills the header, copies up to four value bytes and finishes with Checksum.
 * IsAnswerOk recomputes that same sum over a reply. The getters index the reply directly at
 * ValueOffset, so they expect a 13-byte reply that IsAnswerOk has already accepted; a shorter
 * array throws IndexOutOfRangeException.
 */
using System;

namespace RCD.Model
{
    /// <summary>
    /// DP-01 frames, 13 bytes each way: 0x68, command, channel (0 RS-485, 1 USB-RF), parameter,
    /// memory place, value length, two zero bytes, 4 value bytes (little-endian), and the sum of
    /// the first 12 bytes. A reply repeats the command with bit 7 set; bit 6 marks a refusal.
    /// </summary>
    public class OptoportDisplayProtocol : IDisplayProtocol
    {
        /// <summary>
        /// Changing FrameLength moves the checksum byte (index 12 now) and the range it covers
        /// (indexes 0..11). The value window ValueOffset..ValueOffset+3 is 8..11, which fits
        /// exactly before the checksum.
        /// </summary>
        public const int FrameLength = 13;
        public const int ValueOffset = 8;
        private const byte Start = 0x68;
        /// <summary>
        /// For example, a reply to CmdRead (0x02) arrives with 0x82 in byte 1. A refused one
        /// carries 0xC2, which IsAnswerOk rejects because bit 6 is set.
        /// </summary>
        private const byte ReplyFlag = 0x80;
        private const byte ErrorFlag = 0x40;

        public const byte CmdWrite = 0x01;
        public const byte CmdRead = 0x02;
        public const byte CmdSave = 0x03;
        public const byte CmdVersion = 0x04;
        public const byte CmdRssi = 0x05;
        public const byte CmdRestart = 0x06;

        /// <summary>
        /// Writes go to MemoryPlace.Ram. Storing to Fram is a separate request, SaveConfig, which
        /// sends parameter 0 with no value.
        /// </summary>
        public byte[] WriteConfig(ConfigParameter parameter, byte[] value, bool usbRf) =>
            Frame(CmdWrite, usbRf, (byte)parameter, MemoryPlace.Ram, value);

        public byte[] SaveConfig(bool usbRf) => Frame(CmdSave, usbRf, 0, MemoryPlace.Fram, null);

        public byte[] ReadConfigQuery(ConfigParameter parameter, bool usbRf, MemoryPlace place) =>
            Frame(CmdRead, usbRf, (byte)parameter, place, null);

        /// <summary>
        /// These three queries take no usbRf argument and always put 0 in the channel byte.
        /// </summary>
        public byte[] ReadSoftwareVersionQuery() => Frame(CmdVersion, false, 0, MemoryPlace.Ram, null);

        public byte[] ReadRSSIQuery() => Frame(CmdRssi, false, 0, MemoryPlace.Ram, null);

        public byte[] Restart() => Frame(CmdRestart, false, 0, MemoryPlace.Ram, null);

        /// <summary>
        /// Also the completion check of a wait: false until a whole, intact, accepted reply has
        /// arrived.
        /// </summary>
        public bool IsAnswerOk(byte[] reply) =>
            reply != null && reply.Length == FrameLength && reply[0] == Start &&
            (reply[1] & ReplyFlag) != 0 && (reply[1] & ErrorFlag) == 0 &&
            reply[FrameLength - 1] == Checksum(reply);

        public bool CheckDisplayAddress(byte[] reply, byte[] address) => ValueEquals(reply, address);

        public bool CheckCounterAddress(byte[] reply, byte[] address) => ValueEquals(reply, address);

        /// <summary>
        /// All four value bytes are read, so this matches only when the unused high bytes are zero,
        /// e.g. 05 00 00 00 equals 5.
        /// </summary>
        public bool CheckParamValue(byte[] reply, int value) => GetParamValue(reply, sizeof(int)) == value;

        /// <summary>
        /// Walks from the highest byte down, shifting left by 8 each time. For size 2 with bytes 34
        /// 12 this gives 0x1234 = 4660. Size 0 returns 0, and size 4 with bit 7 set in byte 11
        /// yields a negative int.
        /// </summary>
        public int GetParamValue(byte[] reply, int size)
        {
            var value = 0;
            for (var i = size - 1; i >= 0; i--)
                value = (value << 8) | reply[ValueOffset + i];
            return value;
        }

        /// <summary>
        /// Major, minor and a 16-bit build number, e.g. "1.3.7".
        /// </summary>
        public string GetSoftwareVersion(byte[] reply) =>
            $"{reply[ValueOffset]}.{reply[ValueOffset + 1]}.{BitConverter.ToUInt16(reply, ValueOffset + 2)}";

        /// <summary>
        /// Reinterprets the byte as signed, so 0xB5 (181) becomes -75.
        /// </summary>
        public sbyte GetRSSI(byte[] reply) => unchecked((sbyte)reply[ValueOffset]);

        /// <summary>
        /// Bytes past the end of value count as zero, so {0x01, 0x02} matches 01 02 00 00. Any
        /// value bytes beyond the fourth are never compared.
        /// </summary>
        private static bool ValueEquals(byte[] reply, byte[] value)
        {
            for (var i = 0; i < 4; i++)
                if (reply[ValueOffset + i] != (i < value.Length ? value[i] : 0))
                    return false;
            return true;
        }

        private static byte[] Frame(byte command, bool usbRf, byte parameter, MemoryPlace place, byte[] value)
        {
            var frame = new byte[FrameLength];
            frame[0] = Start;
            frame[1] = command;
            frame[2] = (byte)(usbRf ? 1 : 0);
            frame[3] = parameter;
            frame[4] = (byte)place;
            // With a null value, the length byte and all value bytes stay zero, as in every query
            // except WriteConfig.
            if (value != null)
            {
                if (value.Length > 4)
                    throw new ArgumentException("value longer than 4 bytes", nameof(value));
                frame[5] = (byte)value.Length;
                Array.Copy(value, 0, frame, ValueOffset, value.Length);
            }
            // This must come after all other bytes are set, because it sums indexes 0..11 as they
            // stand.
            frame[FrameLength - 1] = Checksum(frame);
            return frame;
        }

        /// <summary>
        /// The byte sum wraps modulo 256 in the default unchecked context. For example,
        /// ReadConfigQuery(UpdatePeriod, false, Ram) gives 68 02 00 04 followed by zeros, so the
        /// checksum is 0x68+0x02+0x04 = 0x6E.
        /// </summary>
        private static byte Checksum(byte[] frame)
        {
            byte sum = 0;
            for (var i = 0; i < FrameLength - 1; i++)
                sum += frame[i];
            return sum;
        }
    }
}
