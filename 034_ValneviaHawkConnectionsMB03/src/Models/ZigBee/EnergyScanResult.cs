/*
 * Pairs a ConnectionResult with an optional ChannelEnergy, which is null when the constructor
 * omits it.
 */
using Valnevia.Hawk;
using Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee;

namespace Valnevia.Hawk.Connections.MB03.Models.ZigBee
{
    public sealed record EnergyScanResult(ConnectionResult Result, ChannelEnergy? Energy = null);
}
