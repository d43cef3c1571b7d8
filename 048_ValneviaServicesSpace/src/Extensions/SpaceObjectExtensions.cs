using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;

namespace Valnevia.Services.Space.Extensions;

/// <summary>
/// Helpers over space objects, their links and event args.
/// </summary>
public static class SpaceObjectExtensions
{
    public static bool IsAgent(this IReadOnlyObject o) => o.Definition.IsAgent();

    public static bool IsDevice(this IReadOnlyObject o) => o.Definition.IsDevice();

    public static bool IsLogicalChannel(this IReadOnlyObject o) => o.Definition.IsLogicalChannel();

    public static bool Is(this IReadOnlyObject o, ObjectConsts type) => o.Definition.Is(type);

    /// <summary> Live outgoing links </summary>
    public static IEnumerable<ILink> Links(this IObject o) => o.AllLinks.Where(l => l.IsAlive());

    /// <summary> Live incoming links </summary>
    public static IEnumerable<ILink> IncomingLinks(this IObject o) => o.AllIncomingLinks.Where(l => l.IsAlive());

    /// <summary> Raises the handler with these args when it has subscribers </summary>
    public static void Raise<T>(this T args, object sender, ref EventHandler<T> handler) where T : EventArgs
        => handler?.Invoke(sender, args);
}
