/*
 * Builds and parses DP-01 command frames. The write-config command packs a marker byte, an
 * 18-character ASCII name, two 0xFF bytes and a big-endian PIN into 25 bytes. A read-config
 * response is checked for length, marker and status before it becomes a Dp01Config. Two fixed
 * two-byte replies are recognized by exact comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Valnevia.Swift.RCD.BLE.Model.Proto;

public static class Dp01Commands
{
    public static readonly IReadOnlyList<byte> ConnectionOpened = new byte[]
    {
        0xFA,
        0x00
    };

    public static readonly IReadOnlyList<byte> WriteSuccess = new byte[]
    {
        0xF8,
        0x00
    };

    /// <summary>
    /// The list is backed by a byte array, so the cast back to byte[] supplies the span to compare;
    /// the whole response must match exactly, with no extra bytes.
    /// </summary>
    public static bool IsConnectionOpenedResponse(ReadOnlySpan<byte> bytes) => bytes.SequenceEqual(ConnectionOpened as byte[]);

    public static bool IsWriteSuccess(ReadOnlySpan<byte> response) => response.SequenceEqual(WriteSuccess as byte[]);

    public static byte[] GetCommandWriteConfig(Dp01Config config)
    {
        var result = new List<byte>(25)
        {
            248
        };
        var nameBytes = Encoding.ASCII.GetBytes(config.Name);
        // The name must encode to exactly 18 bytes; ASCII gives one byte per character, so this is
        // in effect a length check.
        if (nameBytes.Length != 18) throw new InvalidProgramException();
        result.AddRange(nameBytes);
        result.Add(255);
        result.Add(255);
        // BitConverter gives host order (little-endian on usual hardware), and reversing sends the
        // PIN high byte first, e.g. 0x01020304 becomes 01 02 03 04.
        result.AddRange(BitConverter.GetBytes(config.Pin).Reverse());
        // The marker (1), name (18), filler (2) and PIN (4) bytes must total 25.
        if (result.Count != 25) throw new InvalidProgramException();
        return result.ToArray();
    }

    public static readonly byte[] ReadConfig =
    {
        0xF9
    };

    public static Dp01Config ParseReadConfigResponse(byte[] bytes)
    {
        if (bytes.Length < 28)
        {
            throw new FormatException(
                "Длина ответа на чтение конфигурации составила менее 28 байт," +
                $" а именно {bytes.Length} байт");
        }
        
        if (bytes[0] != 249)
        {
            throw new FormatException("Получен неправильный ответ от ДП-01. " +
                                      "Первый байт должен быть равен 0xF9. Сообщите разработчику");
        }
        
        var readStatus = (ReadStatus)bytes[1];
        if (readStatus is not (ReadStatus.Configured or ReadStatus.NoConfiguration))
        {
            throw new FormatException("Получен неправильный ответ от ДП-01. " +
                                      $"Второй байт равен {readStatus} (ошибка). Сообщите разработчику");
        }

        if (readStatus == ReadStatus.Configured)
        {
            var name = Encoding.ASCII.GetString(bytes, 2, 18);
            // Bytes 20–21 are skipped; the PIN is bytes 22–25 in big-endian order. Reverse flips
            // them in the caller's array so that MemoryMarshal.Read, which uses host order, gets
            // the value on little-endian hardware.
            var span = bytes.AsSpan(22, 4);
            span.Reverse();
            var pin = MemoryMarshal.Read<uint>(span);
            return new Dp01Config(name, pin);
        }

        // An unconfigured device is reported with this placeholder name and PIN 0 rather than as
        // an error.
        return new Dp01Config("C00-00000000000000", 0);
    }
}
