/*
 * Wraps and unwraps unfragmented protocol frames: byte 0 is 0x00, byte 1 is the payload length,
 * then come the payload and a big-endian CRC-16 over everything before it. Wrap builds such a
 * frame for payloads under 240 bytes. UnWrap checks size, flag, length and CRC before returning a
 * copy of the payload.
 */
using System;
using System.Text;

namespace Valnevia.Swift.RCD.BLE.Model.Proto;

static class BravivioProtocol
{
	/// <summary>
	/// Frame bytes beyond the payload are the flag, the length and two CRC bytes, so a 3-byte
	/// payload makes a 7-byte frame.
	/// </summary>
	private const int NotFragmentetUnitOverhead = 4;
    private const int FragmentetUnitOverhead = 6;

    public static byte[] UnWrap(byte[] wrapped)
    {
        if (wrapped.Length > 250) throw new FormatException("Длина кадра боле 250 байт, а такого не может быть");
        if (wrapped.Length < 4) throw new FormatException("Длина кадра менее 4 байт, а такого не может быть");
        if (wrapped[0] != 0x00) throw new FormatException("Кадр фрагментированный, а мы не умеем парсить такие кадры");
        var length = wrapped[1];
        if (length + NotFragmentetUnitOverhead != wrapped.Length)
        {
            throw new FormatException("Не совпадают фактическая длина и указанная во втором байте");
        }
        // BitConverter yields the CRC in machine byte order (low byte first on little-endian
        // hardware), so crc[1] is compared with the first trailing byte, matching the
        // high-then-low order Wrap writes.
        var crc = BitConverter.GetBytes(CalcCRC16(wrapped.AsSpan(0, wrapped.Length-2)));
        if (crc[1] != wrapped[wrapped.Length - 2] ||
            crc[0] != wrapped[wrapped.Length - 1])
        {
            throw new FormatException("Не совпало CRC");
        }
        return wrapped.AsSpan(2, length).ToArray();
    }

    public static byte[] Wrap(byte[] pdu)
    {
        switch (pdu.Length)
        {
            // Byte 0 stays 0x00 from array creation, which marks the frame as unfragmented.
            case < 240:
            {
                var wrapped = new byte[pdu.Length + NotFragmentetUnitOverhead];
                wrapped[1] = (byte)pdu.Length;
                Array.Copy(pdu, 0, wrapped, 2, pdu.Length);
                var crc = CalcCRC16(wrapped.AsSpan(0, wrapped.Length - 2));
                wrapped[^2] = (byte)(crc >> 8);
                wrapped[^1] = (byte)(crc & 0xFF);
                return wrapped;
            }
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// CRC-16 with polynomial 0x1021 and initial value 0xFFFF, processed most significant bit first
    /// with no final XOR (the CCITT-FALSE variant).
    /// </summary>
    private static ushort CalcCRC16(Span<byte> data)
    {
        ushort crc = 0xFFFF;

        for (int i = 0; i < data.Length; i++)
        {
            crc ^= (ushort)(data[i] << 8);
            for (int j = 0; j < 8; j++)
            {
                if ((crc & 0x8000) > 0)
                {
                    crc = (ushort)((crc << 1) ^ 0x1021);
                }
                else
                {
                    crc <<= 1;
                }
            }
        }

        return crc;
    }
}
