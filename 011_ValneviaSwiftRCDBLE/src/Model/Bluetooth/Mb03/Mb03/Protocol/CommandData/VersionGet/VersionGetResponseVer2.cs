/*
 * Decodes the version response as a fixed-offset record: error code, hardware revision, ZigBee and
 * BLE application versions, two nested stack-version structures and a patch release number.
 * VersionGetResponseVer1 reuses this parsing and appends a build number. The nested
 * BleSdkStackVersion parses its own 18-byte block in the same way, using BitConverter reads at
 * fixed offsets.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.VersionGet
{
    public class VersionGetResponseVer2
    {
        private const int Size = 34;
        
        /// <summary>
        /// Offsets: error code 0-1, hardware revision 2, ZigBee app version 3-4, ZigBee stack from
        /// 5, BLE app version 12-13, BLE stack from 14, and patch release at 32-33.
        /// </summary>
        public VersionGetResponseVer2(Span<byte> bytes)
        {
            // Checking for 34 bytes up front also satisfies the nested BLE check. A slice from
            // offset 14 then has at least 20 bytes, more than the 18 it needs, and those 18 end at
            // byte 31, just before the patch release at 32.
            if (bytes.Length < Size) throw new ProtocolException($"Нужно минимум {Size} байт, чтобы распарсить структуру {nameof(VersionGetResponseVer2)}");
            
            ErrorCode = BitConverter.ToUInt16(bytes);
            HardwareRevision = bytes[2];
            AppZigBeeVersion = BitConverter.ToUInt16(bytes.Slice(3));
            ZigBeeStackVer = new ZigBeeSdkStackVersion(bytes.Slice(5));
            AppBleVer = BitConverter.ToUInt16(bytes.Slice(12));
            BleStackVer = new BleSdkStackVersion(bytes.Slice(14));
            PatchReleaseNumber = BitConverter.ToUInt16(bytes.Slice(32));
        }

        public ushort ErrorCode { get; }
        public byte HardwareRevision { get; }
        public ushort AppZigBeeVersion { get; }
        public ZigBeeSdkStackVersion ZigBeeStackVer { get; }
        public ushort AppBleVer { get; }
        public BleSdkStackVersion BleStackVer { get; }
        public ushort PatchReleaseNumber { get; }

        public override string ToString()
        {
            // A nonzero error code is printed alone; the other fields are shown only when the
            // error code is 0.
            return ErrorCode != 0
                ? $"ErrorCode={ErrorCode}"
                : $"HW v{HardwareRevision}, ZigBee v{AppZigBeeVersion} [{ZigBeeStackVer}], BLE v{AppBleVer} [{BleStackVer}], PRL v{PatchReleaseNumber}";
        }
    }

    public class BleSdkStackVersion
    {
        public BleSdkStackVersion(Span<byte> bytes)
        {
            if (bytes.Length < 18) throw new ProtocolException("Нужно минимум 18 байт, чтобы распарсить структуру BleSdkStackVersion");
            // Layout: MajorReleaseVersion 0-1, MinorReleaseVersion 2-3, PathReleaseVersion 4-5,
            // BuildNumber 6-7, bootloader 8-9, HardwareType 12-13, VersionHash 14-17, for 18 bytes
            // in all.
            MajorReleaseVersion = BitConverter.ToUInt16(bytes);
            MinorReleaseVersion = BitConverter.ToUInt16(bytes.Slice(2));
            PathReleaseVersion = BitConverter.ToUInt16(bytes.Slice(4));
            BuildNumber = BitConverter.ToUInt16(bytes.Slice(6));
            // BootloaderVersion is a uint property, but is read from only 2
            // bytes. Bytes 10-11 are not read.
            BootloaderVersion = BitConverter.ToUInt16(bytes.Slice(8));
            HardwareType = BitConverter.ToUInt16(bytes.Slice(12));
            VersionHash = BitConverter.ToUInt32(bytes.Slice(14));
        }

        public ushort MajorReleaseVersion { get; }
        public ushort MinorReleaseVersion { get; }
        public ushort PathReleaseVersion { get; }
        public ushort BuildNumber { get; }
        public uint BootloaderVersion { get; }
        public ushort HardwareType { get; }
        public uint VersionHash { get; }

        /// <summary>
        /// Prints the four version parts joined by dots, then bootloader, hardware type and hash in
        /// parentheses.
        /// </summary>
        public override string ToString() => $"BLE stack v{MajorReleaseVersion}.{MinorReleaseVersion}.{PathReleaseVersion}.{BuildNumber} ({BootloaderVersion}/{HardwareType}/{VersionHash})";
    }
}
