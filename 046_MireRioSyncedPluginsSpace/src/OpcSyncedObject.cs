/*
 * Wraps an OPC object so that it keeps a reference to the space object it was built from, and
 * passes every other constructor argument unchanged to the OpcObject base.
 */
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using Valnevia.Services.Space.Opc;

namespace MireRio.SyncedPluginsSpace;

public sealed class OpcSyncedObject : OpcObject
{
    public OpcSyncedObject(IObject spaceObject, int id, int number, string name, string description, byte[] data, List<IOpcProperty> properties, IOpcObjectDefinition definition, IOpcObject parent)
    : base(id, number, name, description, data, properties, definition, parent)
    {
        SpaceObject = spaceObject;
    }

    /// <summary>
    /// Gets or sets SpaceObject.
    /// </summary>
    public IObject SpaceObject { get; set; }
}
