/*
 * Produces the network-topology workbook from a set of communicators. GetData splits every
 * communicator's map into PLC rows and ZigBee rows, and both lists are bound to the template's
 * PlcDevice and ZigBeeDevice variables. Conditional formatting then highlights rows by connection
 * quality before the file is saved. Cancellation is checked per communicator, per device record,
 * and once more before the template is loaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using VELRENIA.Model;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using Syncfusion.XlsIO;


namespace Valnevia.Swift.Model.Reports.NetMap
{
    public static class NetMapReport
    {
        private const string TemplateName = @"Топология сети.xlsx";
        private const string PlcVariableName = "PlcDevice";
        private const string ZigBeeVariableName = "ZigBeeDevice";

        public static void Generate(IEnumerable<ValneviaMk01> communicators, string fileName, CancellationToken cancellation,
            IProgress<double> progress)
        {
            GetData(communicators, cancellation, progress, out List<DeviceInfo> plcDevices,
                out List<DeviceInfo> zigBeeDevices);

            cancellation.ThrowIfCancellationRequested();

            IWorkbook workbook;

            using (BaseReport.LoadTemplate(TemplateName, out workbook))
            {
                ITemplateMarkersProcessor processor = workbook.CreateTemplateMarkersProcessor();
                processor.AddVariable(PlcVariableName, plcDevices);
                processor.AddVariable(ZigBeeVariableName, zigBeeDevices);
                processor.ApplyMarkers(UnknownVariableAction.Leave);

                ApplyConditionalFormating(workbook);

                workbook.SaveAs(fileName);
                workbook.Close();
            }
        }

        private static void ApplyConditionalFormating(IWorkbook workbook)
        {
            foreach (IWorksheet worksheet in workbook.Worksheets)
            {
                // The rule range starts at row 4 and runs down to row 60000 in columns A to E, so
                // rows past that limit get no highlighting.
                IConditionalFormats conditionalFormats = worksheet.Range["$A$4:$E60000"].ConditionalFormats;

                IConditionalFormat dead = conditionalFormats.AddCondition();
                dead.FormatType = ExcelCFType.Formula;
                // $E4 pins the column but not the row, so each row in the range tests its own
                // column E cell against the localized Gone text. The highlight fires only if that
                // text matches exactly what DeviceInfo.ConnectQualityString produced when the
                // template was filled.
                dead.FirstFormula = "$E4=\"" + ConnectQuality.Gone.ToLocString() + "\"";
                dead.BackColorRGB = Color.FromArgb(0xFF, 0xFF, 0xC7, 0xCE);

                IConditionalFormat bad = conditionalFormats.AddCondition();
                bad.FormatType = ExcelCFType.Formula;
                // Bad gets a second rule with the same back colour, so Gone rows and Bad rows look
                // alike.
                bad.FirstFormula = "$E4=\"" + ConnectQuality.Bad.ToLocString() + "\"";
                bad.BackColorRGB = Color.FromArgb(0xFF, 0xFF, 0xC7, 0xCE);
            }
        }

        private static void GetData(IEnumerable<ValneviaMk01> communicators, CancellationToken cancellation,
            IProgress<double> progress, out List<DeviceInfo> plcDevices, out List<DeviceInfo> zigBeeDevices)
        {
            plcDevices = new List<DeviceInfo>();
            zigBeeDevices = new List<DeviceInfo>();

            // Rows keep communicator order, with PLC records and ZigBee records going into
            // separate lists. Each row is tagged with its communicator's serial number, so rows
            // from different communicators stay distinguishable.
            foreach (ValneviaMk01 communicator in communicators)
            {
                cancellation.ThrowIfCancellationRequested();

                // Skip(1) drops the first record of the PLC device list, and the ZigBee loop below
                // does the same. A list holding a single record therefore adds no rows.
                foreach (DeviceRecord device in communicator.NetMap.Plc.Devices.Skip(1))
                {
                    cancellation.ThrowIfCancellationRequested();

                    plcDevices.Add(new DeviceInfo
                    {
                        Communicator = communicator.Common.SerialNumber.Value,
                        SerialNumber = device.SerialNumber,
                        TypeName = VELRENIA.Model.HopeToDevice.GetDeviceInfo(device.SerialNumber).DeviceName,
                        Address = device.Address,
                        ConnectQuality = device.ConnectQuality,
                    });
                }

                foreach (DeviceRecord device in communicator.NetMap.ZigBee.Devices.Skip(1))
                {
                    cancellation.ThrowIfCancellationRequested();

                    zigBeeDevices.Add(new DeviceInfo
                    {
                        Communicator = communicator.Common.SerialNumber.Value,
                        SerialNumber = device.SerialNumber,
                        TypeName = VELRENIA.Model.HopeToDevice.GetDeviceInfo(device.SerialNumber).DeviceName,
                        Address = device.Address,
                        ConnectQuality = device.ConnectQuality,
                    });
                }
            }
        }
    }
}
