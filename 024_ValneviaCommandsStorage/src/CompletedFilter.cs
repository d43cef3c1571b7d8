/*
 * Three-way choice held by CommandsFilter.Completed; Any is the constructor default.
 */
namespace Valnevia.Commands.Storage;

public enum CompletedFilter
{
    Any = 0,
    CompletedOnly = 1,
    NotCompletedOnly = 2,
}
