/*
 * Holds one parsed daily-log record: the base keeps address, index, device address, serial number,
 * date and summer flag, and this type adds twelve readings converted from raw integers to doubles.
 */
using Valnevia.Swift.Model.DLMS;
using System;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class DateLogsRecord : BaseUspdLogsRecord
    {
        /// <summary>
        /// Each raw integer is divided by 1000.0, a double, so no integer truncation occurs; for
        /// example a raw 12345 becomes 12.345 and -7 becomes -0.007. Callers pass the unscaled cell
        /// values.
        /// </summary>
        internal DateLogsRecord(ParameterAddress address, int index, int deviceAddress, string serialNumber, DateTimeOffset date, bool isSummer,
            int activeDirectPlusTariffSumm, int activeDirectPlusTariff1, int activeDirectPlusTariff2, int activeDirectPlusTariff3, int activeDirectPlusTariff4,
            int activeDirectMinusTariffSumm, int activeDirectMinusTariff1, int activeDirectMinusTariff2, int activeDirectMinusTariff3, int activeDirectMinusTariff4,
            int reactiveDirectPlus, int reactiveDirectMinus)
            : base(address, index, deviceAddress, serialNumber, date, isSummer)
        {
            ActiveDirectPlusTariffSumm = activeDirectPlusTariffSumm / 1000.0;
            ActiveDirectPlusTariff1 = activeDirectPlusTariff1 / 1000.0;
            ActiveDirectPlusTariff2 = activeDirectPlusTariff2 / 1000.0;
            ActiveDirectPlusTariff3 = activeDirectPlusTariff3 / 1000.0;
            ActiveDirectPlusTariff4 = activeDirectPlusTariff4 / 1000.0;

            ActiveDirectMinusTariffSumm = activeDirectMinusTariffSumm / 1000.0;
            ActiveDirectMinusTariff1 = activeDirectMinusTariff1 / 1000.0;
            ActiveDirectMinusTariff2 = activeDirectMinusTariff2 / 1000.0;
            ActiveDirectMinusTariff3 = activeDirectMinusTariff3 / 1000.0;
            ActiveDirectMinusTariff4 = activeDirectMinusTariff4 / 1000.0;

            ReactiveDirectPlus = reactiveDirectPlus / 1000.0;
            ReactiveDirectMinus = reactiveDirectMinus / 1000.0;
        }

        /// <summary>
        /// The readings are read-only and fixed at construction; the Summ values are stored as
        /// received, not computed from the four tariff values.
        /// </summary>
        public double ActiveDirectPlusTariffSumm { get; }
        public double ActiveDirectPlusTariff1 { get; }
        public double ActiveDirectPlusTariff2 { get; }
        public double ActiveDirectPlusTariff3 { get; }
        public double ActiveDirectPlusTariff4 { get; }
        public double ActiveDirectMinusTariffSumm { get; }
        public double ActiveDirectMinusTariff1 { get; }
        public double ActiveDirectMinusTariff2 { get; }
        public double ActiveDirectMinusTariff3 { get; }
        public double ActiveDirectMinusTariff4 { get; }
        /// <summary>
        /// The two Reactive values go through the same division by 1000.0 as the active readings.
        /// </summary>
        public double ReactiveDirectPlus { get; }
        public double ReactiveDirectMinus { get; }
    }
}
