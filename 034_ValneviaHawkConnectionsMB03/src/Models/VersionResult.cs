/*
 * Pairs a ConnectionResult with an optional VersionInfo that defaults to null.
 */
using Valnevia.Hawk;
using Valnevia.Hawk.Connections.MB03.Models;

namespace Valnevia.Hawk.Connections.MB03.Models
{
    public sealed record VersionResult(ConnectionResult Result, VersionInfo? Info = null);
}
