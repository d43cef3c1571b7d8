/*
 * Defines the USPD diagnostics tab: a fixed localized name and a header lookup for
 * DiagnosticUspdReportRecord, built on the generic Sheet base with the record list it is given.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Sheets
{
    internal class DiagnosticUspdSheet : Sheet<DiagnosticUspdReportRecord>
    {
        /// <summary>
        /// Passes the record list straight to the base class; this type adds only the name and the
        /// headers.
        /// </summary>
        public DiagnosticUspdSheet(IReadOnlyList<DiagnosticUspdReportRecord> records) : base(records)
        {
        }

        public override string Name => Strings.Properties.Resources.USPD;

        protected override string GetHeadByPropertyName(string propertyName)
        {
            // Covers all 15 record properties via nameof, so a rename stays in step, and any other
            // name throws NotImplementedException with the name in its message. Index is headed by
            // a literal "#" rather than a resource, so it reads the same in every language.
            // LastSuccessPoll and LastPoll are separate columns, headed LastSuccessfulPoll and
            // LastPool.
            return propertyName switch
            {
                nameof(DiagnosticUspdReportRecord.Host) => Strings.Properties.Resources.Host,
                nameof(DiagnosticUspdReportRecord.Index) => "#",
                nameof(DiagnosticUspdReportRecord.DeviceType) => Strings.Properties.Resources.Type,
                nameof(DiagnosticUspdReportRecord.SerialNumber) => Strings.Properties.Resources.SerialNumber,
                nameof(DiagnosticUspdReportRecord.Address) => Strings.Properties.Resources.Address,
                nameof(DiagnosticUspdReportRecord.PollChannel) => Strings.Properties.Resources.PollChannel,
                nameof(DiagnosticUspdReportRecord.LastSuccessPoll) => Strings.Properties.Resources.LastSuccessfulPoll,
                nameof(DiagnosticUspdReportRecord.TimeDifference) => Strings.Properties.Resources.DifferenceTimeWithUnits,
                nameof(DiagnosticUspdReportRecord.IntervalRecordingTime) => Strings.Properties.Resources.TimeOfIntervalRecord,
                nameof(DiagnosticUspdReportRecord.DailyRecordingTime) => Strings.Properties.Resources.TimeOfDayRecord,
                nameof(DiagnosticUspdReportRecord.MonthlyRecordingTime) => Strings.Properties.Resources.TimeOfMonthRecord,
                nameof(DiagnosticUspdReportRecord.Diagnostic) => Strings.Properties.Resources.Diagnostic,
                nameof(DiagnosticUspdReportRecord.CommunicationSoftwareVersion) => Strings.Properties.Resources.CommunicationSoftwareVersion,
                nameof(DiagnosticUspdReportRecord.Interfaces) => Strings.Properties.Resources.Interfaces,
                nameof(DiagnosticUspdReportRecord.LastPoll) => Strings.Properties.Resources.LastPool,
                _ => throw new NotImplementedException($"Нет описания для {propertyName}"),
            };
        }
    }
}
