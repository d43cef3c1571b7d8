/*
 * Report row for the data collector's day and month billing logs, and UspdLogReport builds both
 * lists from it. It adds active energy totals and four tariffs in both directions, plus the two
 * reactive values.
 */
using Valnevia.Swift.Model.Reports.UspdLog;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Uspd;

namespace Valnevia.Swift.Model.Reports.UspdLog {
    class BillingLogInfo : BaseUspdLogInfo {
        /// <summary>
        /// The record is kept again under its derived type, because the base class stores it only
        /// as BaseUspdLogsRecord and these fields cannot be reached through that type.
        /// </summary>
        DateLogsRecord _record;

        public BillingLogInfo(Device device, DateLogsRecord record) : base(device, record) {
            _record = record;
        }

        /// <summary>
        /// Values pass through unchanged, unlike BillingProfileInfo, which divides them by 1000.
        /// </summary>
        public double ActiveDirectPlusTariffSumm => _record.ActiveDirectPlusTariffSumm;
        public double ActiveDirectPlusTariff1 => _record.ActiveDirectPlusTariff1;
        public double ActiveDirectPlusTariff2 => _record.ActiveDirectPlusTariff2;
        public double ActiveDirectPlusTariff3 => _record.ActiveDirectPlusTariff3;
        public double ActiveDirectPlusTariff4 => _record.ActiveDirectPlusTariff4;
        public double ActiveDirectMinusTariffSumm => _record.ActiveDirectMinusTariffSumm;
        public double ActiveDirectMinusTariff1 => _record.ActiveDirectMinusTariff1;
        public double ActiveDirectMinusTariff2 => _record.ActiveDirectMinusTariff2;
        public double ActiveDirectMinusTariff3 => _record.ActiveDirectMinusTariff3;
        public double ActiveDirectMinusTariff4 => _record.ActiveDirectMinusTariff4;
        public double ReactiveDirectPlus => _record.ReactiveDirectPlus;
        public double ReactiveDirectMinus => _record.ReactiveDirectMinus;
    }
}
