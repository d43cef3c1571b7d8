/*
 * Describes the voltage journal tab: a sheet over voltage report rows that adds headings for the
 * voltage value and the dip or overvoltage duration to the shared base columns.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class VoltageSheet(IReadOnlyList<VoltageReportRecord> records) : Sheet<VoltageReportRecord>(records)
    {
        public override string Name => Resources.JournalOfVoltage;

        protected override string GetHeadByPropertyName(string propertyName)
        {
            // Deepness is headed as a duration with the seconds unit appended after a comma and no
            // space. For example, duration text D and unit S give "D,S". U gets the full voltage
            // name. Unknown names throw NotImplementedException.
            return propertyName switch
            {
                nameof(VoltageReportRecord.Owner) => Resources.Device,
                nameof(VoltageReportRecord.DateTime) => Resources.DateAndTime,
                nameof(VoltageReportRecord.SerialNumber) => Resources.SerialNumber,
                nameof(VoltageReportRecord.Address) => Resources.NetworkAddressOfMeter,
                nameof(VoltageReportRecord.EventDescription) => Resources.Event,
                nameof(VoltageReportRecord.EventCode) => Resources.EventCode,
                nameof(VoltageReportRecord.U) => Resources.UFullName,
                nameof(VoltageReportRecord.Deepness) => Resources.DurationOfDipOvervoltage + "," + Resources.UnitOfSecond,
                nameof(VoltageReportRecord.RunningTime) => Resources.WorkingTime,
                nameof(VoltageReportRecord.Index) => Resources.Index,
                nameof(VoltageReportRecord.Season) => Resources.Season,
                _ => throw new System.NotImplementedException(string.Format(Resources.PropertyHeaderNotFound, propertyName))
            };
        }
    }
}
