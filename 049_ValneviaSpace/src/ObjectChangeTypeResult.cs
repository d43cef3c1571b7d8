/*
 * Immutable record with value equality that pairs an object's previous Guid with its new one.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valnevia.Space
{
    public record ObjectChangeTypeResult(Guid OldId, Guid NewId);
}
