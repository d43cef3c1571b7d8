/*
 * One time span of a link, bounded by Start and End, with a double coefficient.
 */
namespace Valnevia.Space;

public interface ISpaceLinkHistory
{
    int LinkId { get; }
    DateTimeOffset Start { get; }
    DateTimeOffset End { get; }
    double Coef { get; }
}
