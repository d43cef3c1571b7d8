/*
 * Decodes a ZigBee stack version from the first seven bytes of a span; any bytes after the seventh
 * are ignored.
 */
using System;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.VersionGet;

 /// <summary>
///  ZigBee SDK stack version
/// </summary>
public class ZigBeeSdkStackVersion
{
    public ZigBeeSdkStackVersion(Span<byte> bytes)
    {
        // Fewer than seven bytes throws ProtocolException before any field is read.
        if (bytes.Length < 7)
        {
            throw new ProtocolException("Нужно минимум 7 байт, чтобы распарсить структуру " + nameof(ZigBeeSdkStackVersion));
        }

        // Bytes 0-1 are read in the machine's byte order, which is little-endian on x86 and x64:
        // 34 12 gives 0x1234, that is 4660.
        this.BuildNumber = BitConverter.ToUInt16(bytes);
        this.MajorReleaseVersion = bytes[2];
        this.MinorReleaseVersion = bytes[3];
        this.PathReleaseVersion = bytes[4];
        this.Special = bytes[5];
        this.Type = bytes[6];
    }
    
    public ushort BuildNumber { get; }

    // версия выпуска
    public byte MajorReleaseVersion { get; }
    public byte MinorReleaseVersion { get; }
    public byte PathReleaseVersion { get; }

    // ревизия
    public byte Special { get; }

    // тип сборки
    public byte Type { get; }

    public override string ToString()
    {
        // The build number is printed fourth, after the three release bytes, even though it is
        // stored first.
        return $"ZigBee stack v{MajorReleaseVersion}.{MinorReleaseVersion}.{PathReleaseVersion}.{BuildNumber}.{Special}.{Type}";
    }

    
}
