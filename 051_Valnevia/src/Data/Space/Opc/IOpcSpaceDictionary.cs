/*
 * Holds OPC property, enum and object definitions in dictionaries keyed by int. It declares Load
 * and Unload, and lookups of an object by type and user ID or a property by ID.
 */
using System.Collections.Generic;

namespace Valnevia.Data.Space.Opc;

public interface IOpcSpaceDictionary
{
    IDictionary<int, IOpcPropertyDefinition> PropertiesDefinition { get; }
    IDictionary<int, IEnumDefinition> EnumsDefinition { get; }
    IDictionary<int, IOpcObjectDefinition> ObjectsDefinition { get; }

    void Load();
    void Unload();
    IOpcObjectDefinition GetObjectByType(ObjectType Type, int UserID);
    IOpcPropertyDefinition GetPropertyByID(int ID);
}
