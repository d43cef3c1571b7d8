/*
 * Identity, name, type and definition of one object in the space, with the reader it is reachable
 * through.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space;

public interface ISpaceObject
{
    Guid Id { get; }

    [Obsolete("Use GUID ID")]
    int IntId { get; }
    string Name { get; }
    ObjectConsts Type { get; }
    IObjectDefinition Definition { get; }
    ISpaceReader SpaceReader { get; }
}
