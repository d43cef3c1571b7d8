/*
 * Report row for the transformation coefficients log. It adds the active energy scaler and the
 * phase A voltage and current multipliers.
 */
using Valnevia.Swift.Model.Reports.UspdLog;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Uspd;
using System;

namespace Valnevia.Swift.Model.Reports.UspdLog {
    class TransformationCoefficientsLogInfo : BaseUspdLogInfo {
        TransformationCoefficientsLogsRecord _record;

        public TransformationCoefficientsLogInfo(Device device, TransformationCoefficientsLogsRecord record) : base(device, record) {
            _record = record;
        }

        public int ActiveDirectPlusScalerUnit => _record.ActiveDirectPlusScalerUnit;
        /// <summary>
        /// The record holds a power-of-ten exponent, which is turned here into a multiplier: -2
        /// gives 0.01 and 3 gives 1000. The active energy scaler above is passed on unconverted.
        /// </summary>
        public double VoltageScalerUnitPahseA => Math.Pow(10, _record.VoltageScalerUnitPahseA);
        public double AmperageScalerUnitPahseA => Math.Pow(10, _record.AmperageScalerUnitPahseA);

    }
}
