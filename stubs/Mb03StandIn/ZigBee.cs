// ZigBee side of the MB03 modem stand-in: filled in for part 034's network exchange.
namespace Mb03StandIn;

public sealed partial class Mb03Modem
{
    private bool HandleZigBee(byte command, byte wireless, byte[] data) => false;
}
