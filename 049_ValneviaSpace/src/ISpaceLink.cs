/*
 * Describes a directed relation between two objects: the id and type of each end, the relation,
 * and an ISpaceReader reachable from the link.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space;

public interface ISpaceLink
{
    int Id { get; }
    Guid FromId { get; }
    ObjectConsts FromObjectType { get; }
    Guid ToId { get; }
    ObjectConsts ToObjectType { get; }
    Relation Relation { get; }
    ISpaceReader SpaceReader { get; }
}
