/*
 * Holds one time-difference log record: the shared base fields plus the parsed TimeSpan
 * difference.
 */
using Valnevia.Swift.Model.DLMS;
using System;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class DifferenceTimeLogsRecord : BaseUspdLogsRecord
    {
        /// <summary>
        /// Unlike the base constructor, deviceAddress comes last here, so callers must pass
        /// arguments in this order.
        /// </summary>
        internal DifferenceTimeLogsRecord(ParameterAddress address, int index, string serialNumber, DateTimeOffset date, bool isSummer, TimeSpan differenceTime, int deviceAddress)
            : base(address, index, deviceAddress, serialNumber, date, isSummer)
        {
            DifferenceTime = differenceTime;
        }

        public TimeSpan DifferenceTime { get; }
    }
}
