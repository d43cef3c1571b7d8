using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Valnevia.Hawk.Connections.MB03.Enums.ZigBee;
using Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee;
using Valnevia.Hawk.Connections.MB03.Models.ZigBee;
using Valnevia.Hawk.Extensions;

namespace Valnevia.Hawk.Connections.MB03;

/// <summary>
/// The MB03 frames the ZigBee driver reads: network info and state, neighbour entries, and the
/// COSEM frames that travel over ZigBee in place of HDLC.
/// </summary>
internal sealed partial class MB03ZigBeeDriver
{
    private const byte HdlcFlag = 0x7E;

    private static ReadOnlySpan<byte> ExtractData(ReadOnlySpan<byte> frame) => MB03Driver.ExtractData(frame);

    private bool ProcessNetworkInfo(ReadOnlySpan<byte> data, out NetworkInfo? networkInfo)
    {
        networkInfo = null;
        if (data.Length < Unsafe.SizeOf<NetworkInfo>())
        {
            _logger.LogError("Короткий ответ с информацией о сети: {Length} байт", data.Length);
            return false;
        }
        networkInfo = data.ReadValue<NetworkInfo>();
        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("Состояние сети: {NetworkInfo}", networkInfo);
        return true;
    }

    /// <summary>The state event's first byte is the node's new state.</summary>
    private void ProcessNetworkStateChanged(ReadOnlySpan<byte> data)
    {
        if (data.IsEmpty) return;
        var state = (NodeStatus)data[0];
        _inNetwork = state is not (NodeStatus.Offline or NodeStatus.OutProcessing);
        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("Статус сети: {State}", state);
    }

    private static bool ProcessNeighbor(ReadOnlySpan<byte> frame, out Neighbor? neighbor)
    {
        var data = ExtractData(frame);
        neighbor = null;
        if (data.Length < Unsafe.SizeOf<Neighbor>()) return false;
        neighbor = data.ReadValue<Neighbor>();
        return true;
    }

    /// <summary>
    /// An HDLC address field: bytes up to the one with the low bit set (1, 2 or 4 of them), each
    /// carrying 7 bits. Two bytes give upper &lt;&lt; 8 | lower, four give upper14 &lt;&lt; 16 | lower14.
    /// </summary>
    private static void GetHdlcAddress(ReadOnlySpan<byte> src, out uint address, out int size)
    {
        size = 1;
        while (size < src.Length && (src[size - 1] & 1) == 0) size++;
        switch (size)
        {
            case 1:
                address = (uint)(src[0] >> 1);
                break;
            case 2:
                address = (uint)((src[0] >> 1) << 8 | (src[1] >> 1));
                break;
            default:
                size = 4;
                address = (uint)(((src[0] >> 1) << 7 | (src[1] >> 1)) << 16 | (src[2] >> 1) << 7 | (src[3] >> 1));
                break;
        }
    }

    /// <summary>
    /// Rebuilds the HDLC frame the protocol expects from a COSEM frame received over ZigBee
    /// (the sender's address, the marker, the COSEM header, the data, a control word and a
    /// checksum): the server answers the client, so the client address is the destination.
    /// Returns the frame's length in buffer.
    /// </summary>
    private static int ReconstHdlcFrameFromZigBeeRemoteNode(ReadOnlySpan<byte> src, Memory<byte> buffer, ILogger logger)
    {
        var offset = Unsafe.SizeOf<Models.Protocol.ZigBee.FrameRemoteNode>() + Unsafe.SizeOf<Models.Protocol.ZigBee.FrameHeader>();
        var cosem = src[offset..].ReadValue<CosemHeader>();
        offset += Unsafe.SizeOf<CosemHeader>();
        var cosemData = src[offset..^(sizeof(int) + sizeof(ushort))];
        if (logger.IsEnabled(LogLevel.Trace))
            logger.LogTrace("Восстанавливаем кадр HDLC из {Cosem}", cosem.ToString());

        var dst = buffer.Span;
        var n = 0;
        dst[n++] = HdlcFlag;
        n += 2; // format and length, written below
        dst[n++] = cosem.ClientAddress;
        if (cosem.IsLongAddress)
        {
            dst[n++] = (byte)((cosem.LogicalAddress >> 7) << 1);
            dst[n++] = (byte)((cosem.LogicalAddress & 0x7F) << 1);
            dst[n++] = (byte)((cosem.PhysicalAddress >> 7) << 1);
            dst[n++] = (byte)(((cosem.PhysicalAddress & 0x7F) << 1) | 1);
        }
        else
        {
            dst[n++] = (byte)(cosem.LogicalAddress << 1);
            dst[n++] = (byte)((cosem.PhysicalAddress << 1) | 1);
        }
        dst[n++] = cosem.Control;
        var length = n - 1 + 2 + (cosemData.IsEmpty ? 0 : cosemData.Length + 2);
        dst[1] = (byte)(0xA0 | (cosem.Segmented ? 0x08 : 0) | ((length >> 8) & 0x07));
        dst[2] = (byte)length;
        var hcs = CrcUtils.CRC16(dst[1..n]);
        dst[n++] = (byte)hcs;
        dst[n++] = (byte)(hcs >> 8);
        if (!cosemData.IsEmpty)
        {
            cosemData.CopyTo(dst[n..]);
            n += cosemData.Length;
            var fcs = CrcUtils.CRC16(dst[1..n]);
            dst[n++] = (byte)fcs;
            dst[n++] = (byte)(fcs >> 8);
        }
        dst[n++] = HdlcFlag;
        return n;
    }
}
