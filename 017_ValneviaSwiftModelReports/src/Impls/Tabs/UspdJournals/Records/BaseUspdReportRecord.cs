/*
 * Turns a device journal record into one flat row of read-only values that the report sheets show
 * as columns. Each subclass passes in the event code and description read from its own record
 * type, and the constructor copies the remaining shared fields straight from the record.
 */
using Dlms.Mechanisms.Strings;
using Valnevia.Swift.Model.Helpers;
using Valnevia.Swift.Model.Objects.Devices.Uspd.Spodus.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;

public class BaseUspdReportRecord
{
    public BaseUspdReportRecord(
    BaseSpodusJournalRecord r,
    int eventCode,
    string eventDescription)
    {
        Index = r.RealIndex;
        Owner = r.OwnerSerialNumber;
        // Date and UTC offset share one column, joined by a single space, so they cannot be sorted
        // or shown apart.
        DateTime = r.Timestamp.ToStringWithMilliseconds() + " " + r.UtcOffset;
        SerialNumber = r.SerialNumber;
        Address = r.NetworkAddress;
        EventCode = eventCode;
        EventDescription = eventDescription;
        RunningTime = r.DeviceWorkingTime.ToString();
        Season = r.Season;
    }

    public int Index { get; }

    public string Owner { get; }

    public string DateTime { get; }

    public string SerialNumber { get; }

    public int Address { get; }

    public string EventDescription { get; }

    public int EventCode { get; }

    public string RunningTime { get; }

    public string Season { get; }
}
