/*
 * Builds the event-log workbook. All given devices are read into one flat list of EventInfo rows,
 * that list is bound to the template's Event variable, and the filled template is saved to the
 * target file. Progress runs from 0 to 0.5 while devices are read, reaches 0.75 once markers are
 * applied, and reaches 1 after saving. Cancellation is checked before reading, for each device and
 * before the workbook is opened, but not while the template is filled or saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VELRENIA.Model;
using Valnevia.Swift.Model.Objects;
using Syncfusion.XlsIO;


namespace Valnevia.Swift.Model.Reports.EventLogs
{
    public static class EventLogReport
    {
        private const string TemplateName = @"Журналы событий.xlsx";
        private const string EventVariableName = "Event";

        public static void Generate(IEnumerable<Device> devices, string fileName, CancellationToken cancellation,
            IProgress<double> progress)
        {
            cancellation.ThrowIfCancellationRequested();

            Device[] devicesArray = devices.ToArray();
            double count = devicesArray.Length;

            List<EventInfo> events = new List<EventInfo>();

            GetData(cancellation, progress, devicesArray, count, events);

            cancellation.ThrowIfCancellationRequested();

            IWorkbook workbook;
            using (BaseReport.LoadTemplate(TemplateName, out workbook))
            {
                ITemplateMarkersProcessor processor = workbook.CreateTemplateMarkersProcessor();
                processor.AddVariable(EventVariableName, events);
                processor.ApplyMarkers(UnknownVariableAction.Leave);

                progress.Report(0.75);

                workbook.SaveAs(fileName);
                workbook.Close();
            }

            progress.Report(1);
        }

        private static void GetData(CancellationToken cancellation, IProgress<double> progress, Device[] devicesArray,
            double count, List<EventInfo> events)
        {
            // Progress is reported before each device, so four devices give 0, 0.125, 0.25 and
            // 0.375. With no devices the loop is skipped and only 0.5 is reported.
            for (int i = 0; i < count; i++)
            {
                cancellation.ThrowIfCancellationRequested();
                progress.Report(i / count / 2);

                Device device = devicesArray[i];
                // The type name is looked up once per device from its serial number and shared by
                // all of that device's rows, across every one of its logs.
                DeviceCodeInfo deviceInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(device.Common.SerialNumber.Value);

                foreach (var log in device.Events.Logs)
                {
                    var logEvents = log.Events().Reverse
                        ().Select(e => new EventInfo(device, deviceInfo.DeviceName, e));
                    events.AddRange(logEvents);
                }
            }

            progress.Report(0.5);
        }
    }
}
