/*
 * Internal record that pairs a ConnectionResult with an optional ushort address, which defaults to
 * null.
 */
using Valnevia.Hawk;
using Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee;

namespace Valnevia.Hawk.Connections.MB03.Models.ZigBee
{
    sealed record AddressRequestResult(ConnectionResult Result, ushort? Address = null);
}
