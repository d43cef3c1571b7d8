/*
 * Bit flags for device management; Restart is the only capability.
 */
namespace Valnevia.Hawk;

[Flags]
public enum DeviceManagementCaps
{
    None = 0,

    Restart = 0x0000_0001,
}
