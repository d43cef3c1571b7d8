/*
 * Holds the fields shared by the Uspd log records: row index, device address, serial number,
 * timestamp, summer flag and parameter address. The internal constructor sets them once, and they
 * are read-only afterwards.
 */
using System;
using Valnevia.Swift.Model.DLMS;
using static VELRENIA.Model.DLMS.Table;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class BaseUspdLogsRecord
    {
        /// <summary>
        /// Internal, so records are only built inside this assembly, for example by the
        /// ExtractEventRecord overrides.
        /// </summary>
        internal BaseUspdLogsRecord(ParameterAddress address, int index, int deviceAddress, string serialNumber,
            DateTimeOffset date, bool isSummer)
        {
            Index = index;
            DeviceAddress = deviceAddress;
            SerialNumber = serialNumber;
            Date = date;
            IsSummer = isSummer;
            Address = address;
        }

        public int Index { get; }
        public int DeviceAddress { get; }
        public string SerialNumber { get; }
        public DateTimeOffset Date { get; }
        public ParameterAddress Address { get; }
        public bool IsSummer { get; }
    }
}
