/*
 * Bit flags for event logs; reading plus clearing equals 0x3.
 */
namespace Valnevia.Hawk;

[Flags]
public enum EventLogManagementCaps
{
    None = 0,

    Read = 0x0000_0001,

    Cleanup = 0x0000_0002,
}
