/*
 * Holds a BLE address as six bytes, least significant first, followed by the address type. It
 * parses from and prints to the colon-separated text form, most significant byte first.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;

namespace Valnevia.Hawk.Connections.MB03.Models;

/// <summary>
/// TBtAddress: the 6 address bytes, least significant first, then the address type. Written
/// most significant first, e.g. "11:22:33:44:55:66".
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct BtAddress : IEquatable<BtAddress>
{
    private AddressBytes _bytes;
    public BtAddressType Type;

    public BtAddress(string address, BtAddressType type)
    {
        // Accepts ':' or '-' between the hex parts; anything other than six parts throws
        // FormatException.
        var parts = address.Split(':', '-');
        if (parts.Length != 6) throw new FormatException($"BLE address '{address}'");
        // The text is reversed into memory: with "11:22:33:44:55:66", _bytes[0] is 0x66 and
        // _bytes[5] is 0x11.
        for (var i = 0; i < 6; i++) _bytes[5 - i] = Convert.ToByte(parts[i], 16);
        Type = type;
    }

    /// <summary>
    /// Only the six bytes are compared; Type is ignored.
    /// </summary>
    public bool Equals(BtAddress other) => ((ReadOnlySpan<byte>)_bytes).SequenceEqual(other._bytes);

    public override bool Equals(object obj) => obj is BtAddress other && Equals(other);

    /// <summary>
    /// Hashes the text form, which also leaves out Type, so it agrees with Equals.
    /// </summary>
    public override int GetHashCode() => ToString().GetHashCode();

    public override string ToString()
    {
        ReadOnlySpan<byte> bytes = _bytes;
        var text = new string[6];
        for (var i = 0; i < 6; i++) text[i] = bytes[5 - i].ToString("X2");
        return string.Join(":", text);
    }

    [InlineArray(6)]
    private struct AddressBytes
    {
        private byte _element0;
    }
}
