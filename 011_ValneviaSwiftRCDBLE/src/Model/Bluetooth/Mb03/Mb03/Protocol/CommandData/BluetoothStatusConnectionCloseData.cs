using System.Buffers.Binary;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData;

/// <summary>
/// Four-byte connection-closed status report.
/// </summary>
public record BluetoothStatusConnectionCloseData
{
    /// <summary>
    ///     Размер данных в байтах.
    /// </summary>
    public const int Size = 4;

    public BluetoothStatusConnectionCloseData(ReadOnlySpan<byte> bytes)
    {
        // Any length other than exactly four is rejected, which keeps index 3 in range.
        if (bytes.Length != Size)
        {
            throw new ProtocolException("Неожиданный размер");
        }

        ConnectionDescriptor = bytes[0];
        // Reads bytes 1 and 2 in host byte order; on little-endian hardware, 08 00 gives 0x0008.
        DisconnectionReason = BitConverter.ToUInt16(bytes[1..]);
        RemainingActiveConnections = bytes[3];
    }

    /// <summary>
    ///     Дескриптор Закрытого соединения.
    ///     0xFF=ACTIVE_CONNECTION_NOT_FOUND
    ///     0xFE=CLOSE_IN_PROGRESS
    ///     0xFD=CLOSE_INITIIATED_BY_OTHER_EP
    ///     0xFC=INVALID_PARAM
    /// </summary>
    public byte ConnectionDescriptor { get; }

    /// <summary>
    ///     Дополнительные данные о причине разрыва соединения.
    ///     0x08=CONNECTION_TIMEOUT
    ///     0X13=REMOTE_USER_TERM
    /// </summary>
    public ushort DisconnectionReason { get; }

    /// <summary>
    ///     Количество оставшихся активных соединений.
    /// </summary>
    public byte RemainingActiveConnections { get; }
}
