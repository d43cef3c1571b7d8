/*
 * Pairs a ConnectionResult with an optional ActiveScanReport, which stays null unless passed at
 * construction.
 */
using Valnevia.Hawk;
using Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee;

namespace Valnevia.Hawk.Connections.MB03.Models.ZigBee
{
    public sealed record ActiveScanResult(ConnectionResult Result, ActiveScanReport? Report = null);
}
