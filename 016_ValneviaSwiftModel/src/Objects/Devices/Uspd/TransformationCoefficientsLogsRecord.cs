/*
 * Holds one transformation-coefficients log record: the shared base fields plus four integer
 * scaler-unit values.
 */
using Valnevia.Swift.Model.DLMS;
using System;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class TransformationCoefficientsLogsRecord : BaseUspdLogsRecord
    {
        /// <summary>
        /// The four values are stored exactly as passed, with none of the division by 1000 that
        /// DateLogsRecord applies, so callers see the raw integers parsed from the row.
        /// </summary>
        internal TransformationCoefficientsLogsRecord(ParameterAddress address, int index, int deviceAddress, string serialNumber, DateTimeOffset date, bool isSummer,
            int activeDirectPlusScalerUnit, int voltageScalerUnitPahseA, int amperageScalerUnitPahseA, int powerPScalerUnit)
            : base(address, index, deviceAddress, serialNumber, date, isSummer)
        {
            ActiveDirectPlusScalerUnit = activeDirectPlusScalerUnit;
            VoltageScalerUnitPahseA = voltageScalerUnitPahseA;
            AmperageScalerUnitPahseA = amperageScalerUnitPahseA;
            PowerPScalerUnit = powerPScalerUnit;
        }

        public int ActiveDirectPlusScalerUnit { get; }
        public int VoltageScalerUnitPahseA { get; }
        public int AmperageScalerUnitPahseA { get; }
        public int PowerPScalerUnit { get; }
    }
}
