/*
 * Wraps one interval profile record for reporting under a device name. Values are derived on every
 * read: the timestamp is split into date and time of day, energies are divided by 1000, and flags
 * and status codes become localized text.
 */
using Valnevia.Swift.Model.Objects.Devices.Profile.Valnevia;
using System;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Profiles.Records
{
    internal class IntervalProfileReportRecord
    {
        private readonly IntervalProfileRecord record;

        public IntervalProfileReportRecord(string deviceName, IntervalProfileRecord record)
        {
            this.record = record;

            DeviceName = deviceName;
        }

        public string DeviceName { get; }
        public DateTime Date => record.Timestamp.DateTime.Date;
        public TimeSpan Time => record.Timestamp.DateTime.TimeOfDay;
        /// <summary>
        /// Dividing by 1000.0 gives a fractional result, so a raw value of 12345 reads as 12.345
        /// and is not truncated to 12.
        /// </summary>
        public double APlus => record.APlus / 1000.0d;
        public double AMinus => record.AMinus / 1000.0d;
        public double RPlus => record.RPlus / 1000.0d;
        public double RMinus => record.RMinus / 1000.0d;
        public TimeSpan WorkingTime => record.Duration;
        public string Status => ProfileUtils.GetProfileStatusText(record.Status);
        /// <summary>
        /// Daylight-saving records show the localized summer label, and all others show winter.
        /// </summary>
        public string Season => record.IsDST ? Strings.Properties.Resources.Summer : Strings.Properties.Resources.Winter;
        public string UtcOffset => record.UtcOffset;
        public int Index => record.FakeIndex;

    }
}
