/*
 * Pairs a ConnectionResult with an optional NetworkInfo, which is left null when not passed in.
 */
using Valnevia.Hawk;
using Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee;

namespace Valnevia.Hawk.Connections.MB03.Models.ZigBee
{
    public sealed record NetworkInfoResult(ConnectionResult Result, NetworkInfo? NetworkInfo = null);
}
