/*
 * Two-valued direction, Up or Down, used by replace specifications.
 */
namespace Valnevia.Space;

public enum LinkDirection
{
    Up = 0,
    Down = 1
}
