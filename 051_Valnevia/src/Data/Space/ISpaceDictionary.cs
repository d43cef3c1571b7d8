/*
 * Contract for the object dictionary: a settable ConnectionString and a parameterless Load, then
 * lookups of object and property definitions by ID, objects allowed by type or under a parent,
 * relations between two objects, flattened property lists, parents and objects by tags.
 */
using System.Collections.Generic;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Data.Space;

public interface ISpaceDictionary {
    string ConnectionString { get; set; }
    IEnumerable<IObjectDefinition> Objects { get; }
    IReadOnlyDictionary<int, ITag> Tags { get; }
    IEnumerable<IMeasureUnit> Units { get; }
    IOpcSpaceDictionary PluginsDictionary { get; }
    void Load();
    IObjectDefinition GetObjectByID(int id);
    IPropertyDefinition GetPropertyByID(int id);
    /// <summary>
    /// subType defaults to AnySubtype (-1), which Autonumerate_OPCSync shares, so passing that
    /// subtype is the same as passing nothing.
    /// </summary>
    IEnumerable<IObjectDefinition> SupportedObjects(ObjectType type, ObjectSubtype subType = ObjectSubtype.AnySubtype);
    IEnumerable<IObjectDefinition> SupportedSubObjects(IObjectDefinition obj);
    IEnumerable<IObjectDefinition> SupportedSubObjects(IObjectDefinition obj, ObjectType subObjectType);
    IObjectRelation RelationBetweenObjects(int firstObjectID, int secondObjectID);
    IObjectRelation RelationBetweenObjects(IObjectDefinition firstObject, IObjectDefinition secondObject);
    /// <summary>
    /// This overload defaults childrenType to Configuration; the next overload takes several child
    /// types at once.
    /// </summary>
    IEnumerable<IPropertyDefinition> FlatPropertyList(IObjectDefinition obj, ObjectType childrenType = ObjectType.Configuration);
    IEnumerable<IPropertyDefinition> FlatPropertyList(IObjectDefinition obj, ObjectType[] childrenTypes);
    IEnumerable<IObjectDefinition> Parents(IObjectDefinition Object);
    IEnumerable<IObjectDefinition> ObjectsWithTag(TagID tag);
    IEnumerable<IObjectDefinition> ObjectsWithTags(IEnumerable<TagID> tags);
    IMeasureUnit GetUnitsById(int unitsId);
}
