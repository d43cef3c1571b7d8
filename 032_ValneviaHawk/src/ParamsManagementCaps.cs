/*
 * Bit flags for parameter access; read plus write equals 0x3.
 */
namespace Valnevia.Hawk;

[Flags]
public enum ParamsManagementCaps
{
    None = 0,

    Read = 0x0000_0001,

    Write = 0x0000_0002
}
