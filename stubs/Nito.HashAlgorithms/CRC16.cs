// Replaces the CRC16 hash of the Nito.HashAlgorithms package, which no registry serves here.
// Only what 011 calls: CRC16.Definition.CcittFalse.Create() and the HashAlgorithm methods
// ComputeHash / TryComputeHash. The hash is written low byte first.
using System.Security.Cryptography;

namespace Nito.HashAlgorithms;

public sealed class CRC16 : HashAlgorithm
{
    private readonly Definition _definition;
    private ushort _crc;

    public CRC16(Definition definition)
    {
        _definition = definition;
        HashSizeValue = 16;
        Initialize();
    }

    /// <summary>Parameters of an MSB-first CRC-16 without reflection.</summary>
    public sealed class Definition
    {
        public ushort Polynomial { get; init; }
        public ushort Initializer { get; init; }
        public ushort FinalXorValue { get; init; }

        /// <summary>CRC-16/CCITT-FALSE: polynomial 0x1021, initial 0xFFFF, no final XOR.</summary>
        public static Definition CcittFalse { get; } = new() { Polynomial = 0x1021, Initializer = 0xFFFF };

        public CRC16 Create() => new(this);
    }

    public override void Initialize() => _crc = _definition.Initializer;

    protected override void HashCore(byte[] array, int ibStart, int cbSize) => HashCore(array.AsSpan(ibStart, cbSize));

    protected override void HashCore(ReadOnlySpan<byte> source)
    {
        foreach (var b in source)
        {
            _crc ^= (ushort)(b << 8);
            for (var i = 0; i < 8; i++)
                _crc = (_crc & 0x8000) != 0 ? (ushort)((_crc << 1) ^ _definition.Polynomial) : (ushort)(_crc << 1);
        }
    }

    protected override byte[] HashFinal()
    {
        var value = (ushort)(_crc ^ _definition.FinalXorValue);
        return [(byte)value, (byte)(value >> 8)];
    }
}
