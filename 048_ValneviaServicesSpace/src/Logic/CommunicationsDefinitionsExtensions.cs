using System.Linq;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;

namespace Valnevia.Services.Space.Logic;

/// <summary>
/// Finds the definition that stands between two definitions: a child kind of one of them that relates to the other.
/// </summary>
public static class CommunicationsDefinitionsExtensions
{
    public delegate bool TFindDelegate(IObjectDefinition definition);

    /// <summary> A child kind of left that has a relation to right </summary>
    public static IObjectDefinition DefBeetwenObjectDefinitionsRight(IObjectDefinition left, IObjectDefinition right, TFindDelegate filter = default)
        => left.Relations.Select(r => r.Object)
            .FirstOrDefault(d => d.Relations.Any(r => r.Object.ID == right.ID) && (filter == null || filter(d)));

    /// <summary> A child kind of right that has a relation to left </summary>
    public static IObjectDefinition DefBeetwenObjectDefinitionsLeft(IObjectDefinition left, IObjectDefinition right, TFindDelegate filter = default)
        => DefBeetwenObjectDefinitionsRight(right, left, filter);

    /// <summary> A child kind that both may hold, in the order of left's relations </summary>
    public static IObjectDefinition DefCommonObjectDefinitionsLeft(IObjectDefinition left, IObjectDefinition right, TFindDelegate filter = default)
        => left.Relations.Select(r => r.Object)
            .FirstOrDefault(d => right.Relations.Any(r => r.Object.ID == d.ID) && (filter == null || filter(d)));

    /// <summary> A child kind that both may hold, in the order of right's relations </summary>
    public static IObjectDefinition DefCommonObjectDefinitionsRight(IObjectDefinition left, IObjectDefinition right, TFindDelegate filter = default)
        => DefCommonObjectDefinitionsLeft(right, left, filter);

    /// <summary> The agent kind that may be created in the channel and links to the device </summary>
    public static IObjectDefinition DefinitionAgentForDevice(this IObjectDefinition device, IObjectDefinition channel)
        => DefBeetwenObjectDefinitionsRight(channel, device, d => d.IsAgent());
}
