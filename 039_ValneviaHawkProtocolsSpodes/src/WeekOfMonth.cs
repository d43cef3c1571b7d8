/*
 * Weeks of a month numbered from 1, with Last as 5.
 */
namespace Valnevia.Hawk.Protocols.Spodes;

internal enum WeekOfMonth
{
    First = 1, 
    Second = 2, 
    Third = 3, 
    Fourth = 4, 
    Last = 5
}
