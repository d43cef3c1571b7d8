using System.Runtime.InteropServices;
using Valnevia.Hawk.Connections.MB03.Enums;

namespace Valnevia.Hawk.Connections.MB03.Models
{
    /// <summary>
    /// The head of every MB03 frame: command, flags (frame type in bits 0-1, protocol version in
    /// bits 2-4, wireless type in bits 5-6) and the data length; the data and a CRC-16 follow.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public readonly struct FrameHeader
    {
        public readonly MB03Command Command;
        public readonly ushort Flags;
        public readonly ushort Length;

        internal FrameHeader(MB03Command command, FrameType type, WirelessType wirelessType, int length)
        {
            Command = command;
            Flags = (ushort)((int)type | (int)wirelessType << 5);
            Length = (ushort)length;
        }

        internal FrameType Type => (FrameType)(Flags & 3);
        public WirelessType WirelessType => (WirelessType)((Flags >> 5) & 3);
    }

    /// <summary>The modem's firmware: error code, hardware revision, ZigBee and BLE application versions.</summary>
    public sealed record VersionInfo(ushort ErrorCode, byte HardwareRevision, ushort ZigBeeVersion, ushort BleVersion);
}
