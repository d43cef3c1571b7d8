// Part of the MB03 modem stand-in (a device, not the product): one DP-01 remote display reached
// through the modem over BLE. It answers the display's frames - the session-opened message, read
// config (F9) and write config (F8) - each wrapped as [00, length, pdu, CRC-16 high, low].
namespace Mb03StandIn;

public sealed class Dp01Display
{
    public Dp01Display(byte[] address, string advertisedName)
    {
        Address = address;
        AdvertisedName = advertisedName;
    }

    /// <summary>The 6-byte BLE address as the modem sends it, least significant byte first.</summary>
    public byte[] Address { get; }

    public string AdvertisedName { get; }

    /// <summary>The stored name ("C04-" + 14 digits), or null while the display is unconfigured.</summary>
    public string ConfigName { get; set; }

    public uint Pin { get; set; }

    /// <summary>When set, writes are answered with a refusal (F8 01).</summary>
    public bool RejectWrites { get; set; }

    public int ReadCount { get; private set; }
    public int WriteCount { get; private set; }

    public static byte[] SessionOpened => Wrap([0xFA, 0x00]);

    /// <summary>The wrapped reply to a wrapped request, or null for a frame it does not take.</summary>
    public byte[] Answer(byte[] wrapped)
    {
        if (wrapped.Length < 5 || wrapped[0] != 0 || wrapped[1] + 4 != wrapped.Length) return null;
        var crc = Crc16.Compute(wrapped.AsSpan(0, wrapped.Length - 2));
        if (wrapped[^2] != (byte)(crc >> 8) || wrapped[^1] != (byte)crc) return null;
        var pdu = wrapped.AsSpan(2, wrapped[1]);
        lock (this)
        {
            switch (pdu[0])
            {
                case 0xF9:
                    ReadCount++;
                    var reply = new byte[28];
                    reply[0] = 0xF9;
                    if (ConfigName == null)
                    {
                        reply[1] = 1;
                        return Wrap(reply);
                    }
                    System.Text.Encoding.ASCII.GetBytes(ConfigName, 0, 18, reply, 2);
                    reply[20] = 0xFF;
                    reply[21] = 0xFF;
                    WriteBigEndian(reply, 22, Pin);
                    return Wrap(reply);
                case 0xF8 when pdu.Length == 25:
                    WriteCount++;
                    if (RejectWrites) return Wrap([0xF8, 0x01]);
                    ConfigName = System.Text.Encoding.ASCII.GetString(pdu.Slice(1, 18));
                    Pin = (uint)(pdu[21] << 24 | pdu[22] << 16 | pdu[23] << 8 | pdu[24]);
                    return Wrap([0xF8, 0x00]);
                default:
                    return null;
            }
        }
    }

    private static void WriteBigEndian(byte[] buffer, int offset, uint value)
    {
        for (var i = 0; i < 4; i++) buffer[offset + i] = (byte)(value >> (24 - 8 * i));
    }

    private static byte[] Wrap(byte[] pdu)
    {
        var wrapped = new byte[pdu.Length + 4];
        wrapped[1] = (byte)pdu.Length;
        pdu.CopyTo(wrapped, 2);
        var crc = Crc16.Compute(wrapped.AsSpan(0, wrapped.Length - 2));
        wrapped[^2] = (byte)(crc >> 8);
        wrapped[^1] = (byte)crc;
        return wrapped;
    }
}

/// <summary>CRC-16/CCITT-FALSE (polynomial 0x1021, initial 0xFFFF).</summary>
public static class Crc16
{
    public static ushort Compute(ReadOnlySpan<byte> data)
    {
        ushort crc = 0xFFFF;
        foreach (var b in data)
        {
            crc ^= (ushort)(b << 8);
            for (var i = 0; i < 8; i++)
                crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
        }
        return crc;
    }
}
