using Valnevia.Data;
using Valnevia.Data.Space;

namespace MireRio.Manager.SpaceManagement;

/// <summary>
/// Ids the sandbox manager reads both as tags and as definition/object properties (same numbers in
/// <see cref="TagID"/> and <see cref="PropertyType"/>).
/// </summary>
internal static class TagsID
{
    public const PropertyType ForOPC = PropertyType.ForOPC;
    public const PropertyType OPCItemIsDisabled = PropertyType.OPCItemIsDisabled;
    public const TagID ForRSObserver = TagID.ForRSObserver;
}
