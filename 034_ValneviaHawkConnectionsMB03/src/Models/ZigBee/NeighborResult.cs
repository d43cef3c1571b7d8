/*
 * Pairs a ConnectionResult with an optional tuple of a Neighbor and a nullable ushort, defaulting
 * to null.
 */
using Valnevia.Hawk;
using Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee;

namespace Valnevia.Hawk.Connections.MB03.Models.ZigBee
{
    public sealed record NeighborResult(ConnectionResult Result, (Neighbor, ushort?)? Node = null);
}
