using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Extensions;

/// <summary>
/// Reads and writes packed structures of the MB03 frames in byte spans (machine byte order, as
/// the modem's little-endian structures are). ReadValue and PeekValue read at the start without
/// moving; WriteValue writes at the start and moves the span past what it wrote.
/// </summary>
internal static class SpanValueExtensions
{
    public static T ReadValue<T>(this ReadOnlySpan<byte> span) where T : unmanaged => MemoryMarshal.Read<T>(span);

    public static T PeekValue<T>(this ReadOnlySpan<byte> span) where T : unmanaged => MemoryMarshal.Read<T>(span);

    public static T PeekValue<T>(this Span<byte> span) where T : unmanaged => MemoryMarshal.Read<T>(span);

    public static void WriteValue<T>(ref this Span<byte> span, T value) where T : unmanaged
    {
        MemoryMarshal.Write(span, in value);
        span = span[Unsafe.SizeOf<T>()..];
    }

    public static void SetValue<T>(this Memory<byte> memory, ref T value) where T : unmanaged => MemoryMarshal.Write(memory.Span, in value);

    public static void SetValue<T>(this Memory<byte> memory, T value) where T : unmanaged => MemoryMarshal.Write(memory.Span, in value);

    /// <summary>Where part starts inside whole, in bytes.</summary>
    public static int GetOffset(this Span<byte> whole, Span<byte> part) =>
        (int)Unsafe.ByteOffset(ref MemoryMarshal.GetReference(whole), ref MemoryMarshal.GetReference(part));
}

/// <summary>A value kept in the opposite byte order (big-endian on this machine).</summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct Reversed<T> where T : unmanaged
{
    private readonly T _raw;

    public Reversed(ref T value) => _raw = Flip(value);

    public T Value => Flip(_raw);

    public static implicit operator T(Reversed<T> reversed) => reversed.Value;

    private static T Flip(T value)
    {
        MemoryMarshal.AsBytes(new Span<T>(ref value)).Reverse();
        return value;
    }
}

/// <summary>The HDLC frame check sequence: CRC-16/X.25 (reflected 0x1021, initial and final 0xFFFF).</summary>
internal static class CrcUtils
{
    public static ushort CRC16(ReadOnlySpan<byte> data)
    {
        ushort crc = 0xFFFF;
        foreach (var b in data)
        {
            crc ^= b;
            for (var i = 0; i < 8; i++)
                crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0x8408) : (ushort)(crc >> 1);
        }
        return (ushort)~crc;
    }
}
