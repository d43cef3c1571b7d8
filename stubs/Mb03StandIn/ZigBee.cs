// ZigBee side of the MB03 modem stand-in (a device, not the product): one small network. The node
// starts offline; a network start (0x09) brings it online with the settings asked for and raises
// a state event (0x05), a leave (0x08) takes it offline. It answers network info (0x04), its
// neighbour table (0x1E) and application addresses (0x11, big-endian) from fixed neighbours. An
// energy scan (0x19) reports one channel (0x1A) and then the end of the scan (0x1D).
namespace Mb03StandIn;

public sealed partial class Mb03Modem
{
    private const byte ZigBee = 1;
    private byte _nodeState; // 0 offline, 2 online
    private byte[] _network = new byte[9]; // PAN id (2), channel, channel mask (4), node type, TX power

    /// <summary>Neighbours of this node: ZigBee address, node type, link quality, application address.</summary>
    public List<(ushort Address, byte NodeType, byte Lqi, ushort AppAddress)> Neighbors { get; } = new();

    /// <summary>The application address of this node, answered for ZigBee address 0 (the coordinator).</summary>
    public ushort OwnAppAddress { get; set; } = 1;

    public bool IsInNetwork => _nodeState == 2;

    private bool HandleZigBee(byte command, byte wireless, byte[] data)
    {
        switch (command)
        {
            case 0x04: // network info: state, type, PAN id, extended PAN id (8), channel, mask (4), TX power, short address
                var info = new byte[20];
                info[0] = _nodeState;
                info[1] = _network[7];
                info[2] = _network[0];
                info[3] = _network[1];
                info[12] = _network[2];
                Array.Copy(_network, 3, info, 13, 4);
                info[17] = _network[8];
                Send(command, Response, 0, ZigBee, info);
                return true;
            case 0x09 when data.Length == 9: // network start
                _network = data;
                _nodeState = 2;
                Send(command, Response, 0, ZigBee, Status(0));
                Send(0x05, Indicator, 0, ZigBee, [_nodeState]);
                return true;
            case 0x08: // network leave
                _nodeState = 0;
                Send(command, Response, 0, ZigBee, Status(0));
                Send(0x05, Indicator, 0, ZigBee, [_nodeState]);
                return true;
            case 0x1E when data.Length == 1: // neighbour by index: count, index, address, node type, LQI
                if (!IsInNetwork || data[0] >= Neighbors.Count)
                {
                    Send(command, Response, 0, ZigBee, Status(3));
                    return true;
                }
                var n = Neighbors[data[0]];
                Send(command, Response, 0, ZigBee, [(byte)Neighbors.Count, data[0], (byte)n.Address, (byte)(n.Address >> 8), n.NodeType, n.Lqi]);
                return true;
            case 0x11 when data.Length == 2: // application address of a ZigBee address
                var address = (ushort)(data[0] | data[1] << 8);
                ushort? app = address == 0 ? OwnAppAddress : Neighbors.Where(x => x.Address == address).Select(x => (ushort?)x.AppAddress).FirstOrDefault();
                Send(command, Response, 0, ZigBee, app.HasValue ? [(byte)(app >> 8), (byte)app] : Status(3));
                return true;
            case 0x19 when data.Length == 1: // energy scan: record count, channel 15 at -60 dBm
                Send(command, Response, 0, ZigBee, Status(0));
                Send(0x1A, Indicator, 0, ZigBee, [1, 15, unchecked((byte)-60)]);
                Send(0x1D, Indicator, 0, ZigBee, [0]);
                return true;
            default:
                return false;
        }
    }
}
