using Valnevia.Data.Space;
using Valnevia.Services.Space;

namespace MireRio;

/// <summary>
/// Helpers over space objects, links and properties that the plugin space and the sandbox manager
/// call and the space's extension layer does not hold.
/// </summary>
public static class SpaceExtensions
{
    /// <summary>The dictionary relation the link was made by.</summary>
    public static IObjectRelation GetDefinition(this IReadOnlyLink link) => link.Definitition;

    /// <summary>A link of a relation marked for plugins (ForOPC).</summary>
    public static bool IsForOpc(this IReadOnlyLink link) => link.Definitition?.ForOPC == true;

    /// <summary>A link whose last interval is closed.</summary>
    public static bool IsDeleted(this IReadOnlyLink link) => !link.IsAlive();

    /// <summary>An object is alive while it is a root or some link to it is alive.</summary>
    public static bool IsAlive(this IReadOnlyObject o) =>
        o.AllIncomingLinks.Count == 0 || o.AllIncomingLinks.Any(l => l.IsAlive());

    public static bool Is(this IReadOnlyObject o, ObjectType type) => o.Definition?.Type == type;

    public static object GetValueAsObject(this IReadOnlyProperty property) => property.Value;
}
