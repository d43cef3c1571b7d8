/*
 * Turns Elehant journal records into spreadsheet rows and names their columns. ElehantReportRecord
 * pairs one ElehantRecord with the device it came from and exposes each cell as a read-only
 * property, computed on access from the two wrapped objects. ElehantSheet takes a list of these
 * records and a sheet name, and maps each property name it receives to a localized column header.
 */
using Valnevia.Swift.Model.Helpers.HardwareVersionIdentifiers;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Model.Objects.Channels.ApplicationLayers.Enums;
using Valnevia.Swift.Model.Objects.Channels.ApplicationLayers;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Journals.Elehant;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Model.Objects.Devices.Journals.Mb03UniversalProfile;
using Valnevia.Swift.Model.Objects.Channels.ApplicationLayers.Mb03UniversalApplicationLayer;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Concentrator.Records
{
    public class ElehantReportRecord
    {
        private readonly Device _device;
        private readonly ElehantRecord _record;
        public ElehantReportRecord(Device device, ElehantRecord record)
        {
            _device = device;
            _record = record;
        }
        /// <summary>
        /// Shows the owning device's name or address, so rows from several devices stay
        /// distinguishable on one sheet.
        /// </summary>
        public string Device => _device.GetNameOrAddress();
        public string Serial => _record.ElehantSerialNumberFormatted;
        public DateTimeOffset DateTime => _record.Timestamp;
        public string Model => _record.Model.ToString();
        public double VolumeValue => _record.VolumeValue;
        public string BatteryCharge => _record.BatteryChargeFixed;
        public double Temperature => _record.Temperature;
        public int Index => _record.FakeIndex;

        /// <summary>
        /// Turns the record's IsDST flag into the localized Summer or Winter label; for example, a
        /// record with IsDST true shows the Summer resource text.
        /// </summary>
        public string SeasonDST => _record.IsDST ? Strings.Properties.Resources.Summer : Strings.Properties.Resources.Winter;
        public string UtcOffset => _record.UtcOffset;

    }
    public class ElehantSheet : Sheet<ElehantReportRecord>
    {
        /// <summary>
        /// The name is fixed at construction, which lets one class serve both the interval and the
        /// daily tabs under different titles.
        /// </summary>
        public ElehantSheet(IReadOnlyList<ElehantReportRecord> records, string name) : base(records) => Name = name;
        public override string Name { get; }

        /// <summary>
        /// Each public property of ElehantReportRecord has a case here, matched through nameof so a
        /// rename keeps the two in step. A name with no case, such as a newly added property,
        /// throws NotImplementedException with the name in the PropertyHeaderNotFound message.
        /// </summary>
        protected override string GetHeadByPropertyName(string propertyName)
        {
            return propertyName switch
            {
                nameof(ElehantReportRecord.Device) => Strings.Properties.Resources.Device,
                nameof(ElehantReportRecord.Serial) => $"{Strings.Properties.Resources.SerialNumber} {Strings.Properties.Resources.Elehant}",
                nameof(ElehantReportRecord.DateTime) => Strings.Properties.Resources.Time,
                nameof(ElehantReportRecord.Model) => Strings.Properties.Resources.Model,
                nameof(ElehantReportRecord.VolumeValue) => Strings.Properties.Resources.VolumeValueWithUnit,
                nameof(ElehantReportRecord.BatteryCharge) => Strings.Properties.Resources.BatteryChargeWithPercent,
                nameof(ElehantReportRecord.Temperature) => Strings.Properties.Resources.TemperatureWithUnit,
                nameof(ElehantReportRecord.Index) => Strings.Properties.Resources.Index,
                nameof(ElehantReportRecord.SeasonDST) => Strings.Properties.Resources.Season,
                nameof(ElehantReportRecord.UtcOffset) => Strings.Properties.Resources.UtcOffset,
                _ => throw new NotImplementedException(string.Format(Strings.Properties.Resources.PropertyHeaderNotFound, propertyName)),
            };
        }
    }
}
