namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

/// <summary>
/// A 6-byte Bluetooth device address as the MB03 frames carry it, least significant byte first.
/// It is written MSB first, e.g. bytes 66 55 44 33 22 11 give "11:22:33:44:55:66".
/// </summary>
public readonly record struct BleAddress
{
    public const int Size = 6;
    private readonly ulong _value;

    public BleAddress(ReadOnlySpan<byte> bytes, int offset)
    {
        ulong value = 0;
        for (var i = 0; i < Size; i++) value |= (ulong)bytes[offset + i] << (8 * i);
        _value = value;
    }

    public void Write(byte[] buffer, int offset)
    {
        for (var i = 0; i < Size; i++) buffer[offset + i] = (byte)(_value >> (8 * i));
    }

    public byte[] ToArray()
    {
        var bytes = new byte[Size];
        Write(bytes, 0);
        return bytes;
    }

    public override string ToString() => string.Join(":", ToArray().Reverse().Select(b => b.ToString("x2")));
}
