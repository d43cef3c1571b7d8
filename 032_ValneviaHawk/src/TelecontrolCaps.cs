/*
 * Bit flags for telecontrol; a single flag defines the capability.
 */
namespace Valnevia.Hawk;

[Flags]
public enum TelecontrolCaps
{
    None = 0,

    Telecontrol = 0x0000_0001
}
