/*
 * Bit flags for time capabilities; all five together equal 0x1F.
 */
namespace Valnevia.Hawk;

[Flags]
public enum TimeManagementCaps
{
    None = 0,

    Read = 0x0000_0001,

    ReadTimeZone = 0x0000_0002,

    ReadDaylightSaving = 0x0000_0004,

    SyncTime = 0x0000_0008,

    SetTime = 0x0000_0010,
}
