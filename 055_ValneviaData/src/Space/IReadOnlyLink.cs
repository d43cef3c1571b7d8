
/*
 * A link with nullable endpoints, a relation definition and time intervals.
 */
namespace Valnevia.Data.Space;

public interface IReadOnlyLink
{
    int Id { get; }
    IReadOnlyObject? From { get; }
    IReadOnlyObject? To { get; }
    IObjectRelation? Definitition { get; }
    TimeIntervalWithK[] Times { get; }
}
