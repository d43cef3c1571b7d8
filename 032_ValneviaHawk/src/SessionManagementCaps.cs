/*
 * Bit flags for session control: opening and closing together equal 0x3.
 */
namespace Valnevia.Hawk;

[Flags]
public enum SessionManagementCaps
{
    None = 0,

    Open = 0x0000_0001,

    Close = 0x0000_0002
}
