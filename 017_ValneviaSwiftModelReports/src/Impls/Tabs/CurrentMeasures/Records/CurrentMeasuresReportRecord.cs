/*
 * Read-only copy of a CurrentMeasureRecord used as a sheet row, renaming SumABC to Sum and A, B, C
 * to PhaseA, PhaseB, PhaseC. Values are copied once at construction, so setting a property on the
 * source record afterwards does not change this row.
 */
namespace Valnevia.Swift.Model.Reports.Impls.Tabs.CurrentMeasures.Records
{
    internal class CurrentMeasuresReportRecord
    {
        public CurrentMeasuresReportRecord(CurrentMeasureRecord recordCM)
        {
            DeviceName = recordCM.DeviceName;
            SerialNumber = recordCM.SerialNumber;
            Timestamp = recordCM.Timestamp;
            ParameterName = recordCM.ParameterName;
            Sum = recordCM.SumABC;
            PhaseA = recordCM.A;
            PhaseB = recordCM.B;
            PhaseC = recordCM.C;
        }
        public string DeviceName { get; }
        public string SerialNumber { get; }
        public string Timestamp { get; }
        public string ParameterName { get; }
        public string Sum { get; }
        public string PhaseA { get; }
        public string PhaseB { get; }
        public string PhaseC { get; }
    }
}
