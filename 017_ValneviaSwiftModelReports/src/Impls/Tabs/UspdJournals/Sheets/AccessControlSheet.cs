/*
 * Supplies the sheet name and column headings for the access control journal, which is built over
 * CommunicationReportRecord rows. Each heading is a resource string chosen by the record's
 * property name.
 */
using System;
using System.Collections.Generic;

using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets;

class AccessControlSheet : Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable.Sheet<CommunicationReportRecord>
{
    public AccessControlSheet(IReadOnlyList<CommunicationReportRecord> records)
        : base(records) { }

    #region Sheet
    public override string Name => Resources.JournalOfAccess;
    #endregion Sheet

    /// <summary>
    /// Maps a CommunicationReportRecord property name to its heading; for example,
    /// nameof(RunningTime) gives the WorkingTime resource. Any name without a case here makes this
    /// throw NotImplementedException, with the name formatted into the PropertyHeaderNotFound
    /// message.
    /// </summary>
    protected override string GetHeadByPropertyName(string propertyName)
    {
        return
            propertyName switch
            {
                nameof(CommunicationReportRecord.Owner) => Resources.Device,
                nameof(CommunicationReportRecord.DateTime) => Resources.DateAndTime,
                nameof(CommunicationReportRecord.SerialNumber) => Resources.SerialNumber,
                nameof(CommunicationReportRecord.Address) => Resources.NetworkAddressOfMeter,
                nameof(CommunicationReportRecord.EventDescription) => Resources.Event,
                nameof(CommunicationReportRecord.EventCode) => Resources.EventCode,
                nameof(CommunicationReportRecord.ClientAddress) => Resources.ClientAddress,
                nameof(CommunicationReportRecord.RunningTime) => Resources.WorkingTime,
                nameof(CommunicationReportRecord.Index) => Resources.Index,
                nameof(CommunicationReportRecord.Season) => Resources.Season,
                _ => throw new NotImplementedException(string.Format(Resources.PropertyHeaderNotFound, propertyName)),
            };
    }
}
