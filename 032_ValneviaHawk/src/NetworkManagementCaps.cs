/*
 * Bit flags for network capabilities; all three together equal 0x7.
 */
namespace Valnevia.Hawk;

[Flags]
public enum NetworkManagementCaps
{
    None = 0,

    ReadNetMap = 0x0000_0001,


    RebuildNetwork = 0x0000_0002,

    ActivityManagement = 0x0000_0004,
}
