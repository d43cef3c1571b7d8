using Valnevia.Data.Space;

namespace MireRio.SyncedPluginsSpace;

/// <summary>
/// Dictionary properties of an object definition that name its plugin (OPC) template and the
/// template of its plugin parent.
/// </summary>
internal static class Constants
{
    public const PropertyType PROP_OPCOBJECT_DEFINITION = PropertyType.OpcObjectDefinition;
    public const PropertyType PROP_OPCOBJECT_PARENT = PropertyType.OpcParentObjectDefinition;
}
