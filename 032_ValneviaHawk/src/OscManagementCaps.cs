/*
 * Bit flags for oscillogram capabilities; all four together equal 0xF.
 */
namespace Valnevia.Hawk;

[Flags]
public enum OscManagementCaps
{
    None = 0,

    ReadOscList = 0x0000_0001,


    ReadOsc = 0x0000_0002,


    StartOsc = 0x0000_0004,


    DeleteOsc = 0x0000_0008,
}
