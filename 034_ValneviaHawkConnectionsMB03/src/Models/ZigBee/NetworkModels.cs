using System.Runtime.InteropServices;
using Valnevia.Hawk.Connections.MB03.Enums.ZigBee;
using Valnevia.Hawk.Extensions;

namespace Valnevia.Hawk.Connections.MB03.Models.ZigBee
{
    /// <summary>The ZigBee network a node joins or starts: PAN id, channel and mask, role and power.</summary>
    public sealed record NetworkSettings(ushort PanId, byte ChannelNumber, uint ChannelMask, NodeType NodeType, sbyte TxPower);

    /// <summary>TZigBeeNetworkInfo: the node's state and the network it is in (or set up for).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public readonly struct NetworkInfo
    {
        public readonly NodeStatus NodeState;
        public readonly NodeType NodeType;
        public readonly ushort Panid;
        public readonly ulong ExtendedPanid;
        public readonly byte ChannelNumber;
        public readonly uint ChannelMask;
        public readonly sbyte TxPower;
        public readonly ushort ShortAddress;

        public override string ToString() =>
            $"{NodeState}, {NodeType}, PAN 0x{Panid:X4} (0x{ExtendedPanid:X16}), channel {ChannelNumber}, mask 0x{ChannelMask:X8}, {TxPower} dBm, address 0x{ShortAddress:X4}";
    }

    /// <summary>One entry of the neighbour table: the table's size, this entry's index, the neighbour's ZigBee address and link quality.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public readonly struct Neighbor
    {
        public readonly byte Count;
        public readonly byte Index;
        public readonly ushort Address;
        public readonly NodeType NodeType;
        public readonly byte Lqi;
    }

    /// <summary>TZigBeeActiveScanReport: a network heard on a channel.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public readonly struct ActiveScanReport
    {
        public readonly byte ChannelNumber;
        public readonly ushort PANID;
        public readonly ulong ExtendedPANID;
        public readonly byte Lqi;
        public readonly sbyte Rssi;

        public ActiveScanReport(ReadOnlySpan<byte> data) => this = data.ReadValue<ActiveScanReport>();

        public string ToCompactString() => $"{ChannelNumber}:0x{PANID:X4}";
    }
}

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee
{
    using Valnevia.Hawk.Connections.MB03.Models.ZigBee;

    /// <summary>TZigBeeNetworkStart: the network settings the node starts or joins with.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct NetworkStart
    {
        public readonly ushort PanId;
        public readonly byte ChannelNumber;
        public readonly uint ChannelMask;
        public readonly NodeType NodeType;
        public readonly sbyte TxPower;

        public NetworkStart(NetworkSettings settings)
        {
            PanId = settings.PanId;
            ChannelNumber = settings.ChannelNumber;
            ChannelMask = settings.ChannelMask;
            NodeType = settings.NodeType;
            TxPower = settings.TxPower;
        }
    }

    /// <summary>The marker that opens a COSEM frame carried over ZigBee in place of HDLC.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct FrameHeader
    {
        public const byte CosemMarker = 0xC5;
        public readonly byte Marker;

        private FrameHeader(byte marker) => Marker = marker;

        public static FrameHeader Instance { get; } = new(CosemMarker);
    }

    /// <summary>
    /// The HDLC addressing of a COSEM frame carried over ZigBee: server physical and logical
    /// address (and whether they took 4 bytes), client address, HDLC control byte and the
    /// segmentation flag.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct CosemHeader
    {
        public readonly ushort PhysicalAddress;
        public readonly ushort LogicalAddress;
        public readonly byte Flags;
        public readonly byte ClientAddress;
        public readonly byte Control;

        public CosemHeader(ushort physicalAddress, ushort logicalAddress, bool isLongAddress, byte clientAddress, byte control, bool segmented)
        {
            PhysicalAddress = physicalAddress;
            LogicalAddress = logicalAddress;
            Flags = (byte)((isLongAddress ? 1 : 0) | (segmented ? 2 : 0));
            ClientAddress = clientAddress;
            Control = control;
        }

        public bool IsLongAddress => (Flags & 1) != 0;
        public bool Segmented => (Flags & 2) != 0;

        public override string ToString() =>
            $"COSEM: server {LogicalAddress}/{PhysicalAddress}{(IsLongAddress ? " (4 bytes)" : "")}, client 0x{ClientAddress:X2}, control 0x{Control:X2}{(Segmented ? ", segmented" : "")}";
    }
}
