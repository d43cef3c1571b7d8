/*
 * Extends the 34-byte version response with a 16-bit firmware build read from bytes 34-35. The
 * base constructor runs first, so input under 34 bytes fails with the base message, and input of
 * 34 or 35 bytes fails with this one.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.VersionGet
{
    public class VersionGetResponseVer1 : VersionGetResponseVer2
    {
        private const int Size = 36;

        public VersionGetResponseVer1(Span<byte> bytes) : base(bytes)
        {
            if (bytes.Length < Size) throw new ProtocolException($"Нужно минимум {Size} байт, чтобы распарсить структуру {nameof(VersionGetResponseVer1)}");
            
            FirmwareBuild = BitConverter.ToUInt16(bytes.Slice(34));
        }

        public ushort FirmwareBuild { get; }

        public override string ToString() => $"{base.ToString()}, FirmwareBuild {FirmwareBuild}";
    }
}
