/*
 * Wraps one billing profile record of a meter as a flat row for report templates. The row exposes
 * the tariff energy totals, the season text and the timestamp split into clock time and UTC
 * offset. ProfileDiffInfo can copy its identity and time values into a difference row.
 */
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Profile;
using Valnevia.Swift.Model.Reports.Profiles;
using System;

namespace Valnevia.Swift.Model.Reports.Profiles {
    class BillingProfileInfo {
        MeterDevice _device;
        BillingProfileRecord _record;

        public BillingProfileInfo(MeterDevice device, BillingProfileRecord record) {
            _device = device;
            _record = record;
        }

        public string Device => _device.NameOrAddress();
        public int Index => _record.Index;
        public string Season => _record.Summer ? Common.Strings.Properties.Resources.Summer : Common.Strings.Properties.Resources.Winter;
        /// <summary>
        /// Each energy value is the record's value divided by 1000. The record is read again on
        /// every access, so the row reflects later changes to it.
        /// </summary>
        public double APlus => _record.APlus / 1000;
        public double APlus1 => _record.APlus1 / 1000;
        public double APlus2 => _record.APlus2 / 1000;
        public double APlus3 => _record.APlus3 / 1000;
        public double APlus4 => _record.APlus4 / 1000;
        public double AMinus => _record.AMinus / 1000;
        public double AMinus1 => _record.AMinus1 / 1000;
        public double AMinus2 => _record.AMinus2 / 1000;
        public double AMinus3 => _record.AMinus3 / 1000;
        public double AMinus4 => _record.AMinus4 / 1000;
        public double RPlus => _record.RPlus / 1000;
        public double RMinus => _record.RMinus / 1000;
        /// <summary>
        /// The "zzz" format gives the offset of the DateTimeOffset, such as "+03:00". Time below
        /// drops the offset and keeps only the clock time.
        /// </summary>
        public string Bias => $"{_record.Timestamp:zzz}";
        public DateTime Time => _record.Timestamp.DateTime;
    }
}
