/*
 * ZigBee energy-scan results. Each ChannelEnergy is a packed two-byte pair of a channel number and
 * a signed RSSI. EnergyScanReport holds a record-count byte followed by room for one record.
 */
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public readonly struct ChannelEnergy
{
    public readonly byte ChannelNumber;
    public readonly sbyte Rssi;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public readonly struct EnergyScanReport
{
    public readonly byte RecordCount;
    public readonly ChannelEnergy Record;
}
