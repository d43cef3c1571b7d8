/*
 * Describes the configuration journal tab: a sheet over configuration report rows with a localized
 * tab name and a heading for each shared base column.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class ConfigSheet(IReadOnlyList<ConfigReportRecord> records)
        : Sheet<ConfigReportRecord>(records)
    {
        public override string Name => Resources.JournalOfConfig;

        protected override string GetHeadByPropertyName(string propertyName)
        {
            // The cases cover exactly the base record's nine properties, since ConfigReportRecord
            // adds none. Address, an integer network address, is headed as the meter's network
            // address. Unknown names throw NotImplementedException naming the property.
            return propertyName switch
            {
                nameof(ConfigReportRecord.Owner) => Resources.Device,
                nameof(ConfigReportRecord.DateTime) => Resources.DateAndTime,
                nameof(ConfigReportRecord.SerialNumber) => Resources.SerialNumber,
                nameof(ConfigReportRecord.Address) => Resources.NetworkAddressOfMeter,
                nameof(ConfigReportRecord.EventDescription) => Resources.Event,
                nameof(ConfigReportRecord.EventCode) => Resources.EventCode,
                nameof(ConfigReportRecord.RunningTime) => Resources.WorkingTime,
                nameof(ConfigReportRecord.Index) => Resources.Index,
                nameof(ConfigReportRecord.Season) => Resources.Season,
                _ => throw new System.NotImplementedException(string.Format(Resources.PropertyHeaderNotFound, propertyName))
            };
        }
    }
}
