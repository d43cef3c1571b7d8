/*
 * Builds an Excel report of data-collector logs for a set of devices. Generate first has GetData
 * walk the devices and gather every day, month, event, time-difference and transformation
 * coefficient record into five row lists. It then binds each list to its marker variable in the
 * template, applies the markers and saves the workbook. Progress runs from 0 to 0.5 while records
 * are collected, reaches 0.75 after the markers are applied and reaches 1 once the file is saved.
 */
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Uspd;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Valnevia.Swift.Model.Reports.UspdLog {
    public static class UspdLogReport {
        /// <summary>
        /// Each name must match the marker variable used in the template; otherwise those markers
        /// are left blank.
        /// </summary>
        const string DayLogVariableName = "DayLog";
        const string MonthLogVariableName = "MonthLog";
        const string EventLogVariableName = "EventLog";
        const string DifferenceTimeLogVariableName = "DifferenceTimeLog";
        const string TransformationCoefficientsLogVariableName = "TransformationCoefficientsLog";
        const string TemplateName = "УСПД.xlsx";

        /// <summary>
        /// Cancellation is checked before work starts, before each device and before the template
        /// is opened. Once the template is being filled, the work runs to the end. An empty device
        /// list still produces a file, with empty tables.
        /// </summary>
        public static void Generate(IEnumerable<Device> devices, string fileName, CancellationToken cancellation, IProgress<double> progress) {
            cancellation.ThrowIfCancellationRequested();
            // The sequence is enumerated only once, here, so the count and the indexed access in
            // GetData agree.
            Device[] devicesArray = devices.ToArray();
            double count = devicesArray.Length;

            List<BillingLogInfo> dayLogs = new List<BillingLogInfo>();
            List<BillingLogInfo> monthLogs = new List<BillingLogInfo>();
            List<EventsLogInfo> eventLogs = new List<EventsLogInfo>();
            List<DifferenceTimeLogInfo> differenceTimeLogs = new List<DifferenceTimeLogInfo>();
            List<TransformationCoefficientsLogInfo> transformationCoefficientsLogs = new List<TransformationCoefficientsLogInfo>();

            GetData(cancellation, progress, devicesArray, count, dayLogs, monthLogs, eventLogs, differenceTimeLogs, transformationCoefficientsLogs);

            cancellation.ThrowIfCancellationRequested();
            using (var engine = BaseReport.LoadTemplate(TemplateName, out var workbook)) {
                var templateMarkers = workbook.CreateTemplateMarkersProcessor();
                templateMarkers.AddVariable(DayLogVariableName, dayLogs);
                templateMarkers.AddVariable(MonthLogVariableName, monthLogs);
                templateMarkers.AddVariable(EventLogVariableName, eventLogs);
                templateMarkers.AddVariable(DifferenceTimeLogVariableName, differenceTimeLogs);
                templateMarkers.AddVariable(TransformationCoefficientsLogVariableName, transformationCoefficientsLogs);
                // With ReplaceBlank, markers whose variable was not added above become blank cells
                // instead of keeping the marker text.
                templateMarkers.ApplyMarkers(Syncfusion.XlsIO.UnknownVariableAction.ReplaceBlank);
                progress.Report(0.75);
                workbook.SaveAs(fileName);
                workbook.Close();
            }
            progress.Report(1);
        }

        /// <summary>
        /// Fills the caller's lists in device order, adding all records of one device before moving
        /// to the next. Before each device it reports i / count / 2, so four devices give 0, 0.125,
        /// 0.25 and 0.375, followed by 0.5 at the end. Because count is a double, the division does
        /// not truncate.
        /// </summary>
        static void GetData(CancellationToken cancellation, IProgress<double> progress, Device[] devicesArray, double count, List<BillingLogInfo> dayLogs, List<BillingLogInfo> monthLogs, List<EventsLogInfo> eventLogs, List<DifferenceTimeLogInfo> differenceTimeLogs, List<TransformationCoefficientsLogInfo> transformationCoefficientsLogs) {
            for (int i = 0; i < count; i++) {
                cancellation.ThrowIfCancellationRequested();
                progress.Report(i / count / 2);
                // Every device must be a ValneviaMk01, or the cast throws InvalidCastException and
                // no report is written.
                var device = (ValneviaMk01)devicesArray[i];

                // Day and month records share the BillingLogInfo row type but go to separate
                // lists.
                foreach (var record in device.Uspd.DayLogs.Events()) {
                    dayLogs.Add(new BillingLogInfo(device, record));
                }
                foreach (var record in device.Uspd.MonthLogs.Events()) {
                    monthLogs.Add(new BillingLogInfo(device, record));
                }
                foreach (var record in device.Uspd.EventsLogs.Events()) {
                    eventLogs.Add(new EventsLogInfo(device, record));
                }
                foreach (var record in device.Uspd.DifferenceTimeLogs.Events()) {
                    differenceTimeLogs.Add(new DifferenceTimeLogInfo(device, record));
                }
                foreach (var record in device.Uspd.TransformationCoefficientsLogs.Events()) {
                    transformationCoefficientsLogs.Add(new TransformationCoefficientsLogInfo(device, record));
                }
            }
            progress.Report(0.5);
        }
    }
}
