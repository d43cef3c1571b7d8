/*
 * Priorities ordered by their implicit values, from Idle at 0 up to High at 4.
 */
namespace Valnevia.Commands
{
    public enum ExecutionPriority
    {
        Idle,
        BelowNormal,
        Normal,
        AboveNormal,
        High
    }
}
