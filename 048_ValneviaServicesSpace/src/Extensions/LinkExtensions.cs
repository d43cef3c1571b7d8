using Valnevia.Space.Storage;
using Valnevia.Services.Space.Extensions;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space;

public static class LinkExtensions
{
    /// <summary> A link is alive while its latest interval is open-ended </summary>
    public static bool IsAlive(this IReadOnlyLink link)
        => link.Times.Length > 0 && link.Times[0].To == DateTimeOffset.MaxValue;
}

public static class PropertyExtensions
{
    public static PropertyType Type(this Property property) => property.Definition.Type;

    public static bool IsHistorical(this Property property) => property.Definition.IsHistorical();

    /// <summary> Arguments that create the property with its default value </summary>
    public static PropertyArgs ToPropertyArgs(this IPropertyDefinition definition)
        => new PropertyArgs(definition.Type, definition.DefaultValue, Quality.Good, DateTimeOffset.Now);
}
