/*
 * Turns a Gurux date-time into SpodesTime, keeping its value and whether the daylight-saving bit
 * is set in its clock status.
 */
using Gurux.DLMS;
using Gurux.DLMS.Enums;


namespace Valnevia.Hawk.Protocols.Spodes;

internal static class TimeExtensions
{
    public static SpodesTime ToSpodesTime(this GXDateTime dateTime)
    {
        var dst = ((ClockStatus)dateTime.Status & ClockStatus.DaylightSavingActive) == ClockStatus.DaylightSavingActive;
        return new(dateTime.Value, dst);
    }
}
