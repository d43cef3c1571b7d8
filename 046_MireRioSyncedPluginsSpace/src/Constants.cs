using Valnevia.Data.Space;

namespace MireRio.SyncedPluginsSpace;

/// <summary>
/// Dictionary properties of an object definition that name its plugin (OPC) template and the
/// template of its plugin parent (the dictionary fills them from DicObject and ParentDicObject).
/// </summary>
internal static class Constants
{
    public const PropertyType PROP_OPCOBJECT_DEFINITION = PropertyType.OpcObjectId;
    public const PropertyType PROP_OPCOBJECT_PARENT = PropertyType.OpcObjectParentId;
}
