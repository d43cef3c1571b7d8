/*
 * Defines the sheet for current measurement rows: a fixed localized tab name and a header for each
 * property of CurrentMeasuresReportRecord.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.CurrentMeasures.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.CurrentMeasures.Sheets
{
    internal class CurrentMeasuresSheet : Sheet<CurrentMeasuresReportRecord>
    {
        public CurrentMeasuresSheet(IReadOnlyList<CurrentMeasuresReportRecord> records) : base(records) {}

        public override string Name => Strings.Properties.Resources.CurrentMeasurements;

        /// <summary>
        /// All eight record properties have a case, matched by nameof, and PhaseA, PhaseB and
        /// PhaseC take the PhaseAB, PhaseBC and PhaseCA headers. Any other name throws
        /// NotImplementedException with the property name in its message, so a new record property
        /// needs a case here.
        /// </summary>
        protected override string GetHeadByPropertyName(string propertyName)
        {
            return propertyName switch
            {
                nameof(CurrentMeasuresReportRecord.DeviceName) => Strings.Properties.Resources.Device,
                nameof(CurrentMeasuresReportRecord.SerialNumber) => Strings.Properties.Resources.SerialNumber,
                nameof(CurrentMeasuresReportRecord.Timestamp) => Strings.Properties.Resources.Timestamp,
                nameof(CurrentMeasuresReportRecord.ParameterName) => Strings.Properties.Resources.Parameter,
                nameof(CurrentMeasuresReportRecord.Sum) => Strings.Properties.Resources.Summ,
                nameof(CurrentMeasuresReportRecord.PhaseA) => Strings.Properties.Resources.PhaseAB,
                nameof(CurrentMeasuresReportRecord.PhaseB) => Strings.Properties.Resources.PhaseBC,
                nameof(CurrentMeasuresReportRecord.PhaseC) => Strings.Properties.Resources.PhaseCA,
                _ => throw new NotImplementedException($"Нет описания для {propertyName}"),
            };
        }
    }
}
