/*
 * Builds the diagnostics Excel workbook. The caller's device-page rows are used as given, and the
 * other four tables are derived from the devices through Converter. All five sheets are passed to
 * ExcelClosedXmlGenerator in the order listed below.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Sheets;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics;

public static class DiagnosticsExporter
{
	public static void Generate(
		string fileName,
		CancellationToken cancelToken,
		IProgress<double> progress,
		IReadOnlyList<DiagnosticDeviceReportRecord> devicePageRecords,
		IReadOnlyList<ValneviaMk01A> devices)
	{
		var iecCurrentRecords = Converter.GetIecCurrentsRecords(devices);
		var iecUspdRecords = Converter.GetIecUspdRecords(devices);
		var iecDiscreteModulesRecords = Converter.GetIecDIRecords(devices);
		var uspdRecords = Converter.GetUspdRecords(devices);

		var sheets = new ISheet[]
		{
			new DiagnosticDeviceSheet(devicePageRecords),
			new DiagnosticUspdSheet(uspdRecords),
			new DiagnosticIecCurrentSheet(iecCurrentRecords),
			new DiagnosticIecUspdSheet(iecUspdRecords),
			new DiagnosticIecDiscreteModulesSheet(iecDiscreteModulesRecords)
		};

		ExcelClosedXmlGenerator.Generate(sheets, fileName, cancelToken);
		// Progress is reported once, as complete, after generation returns; no intermediate values
		// are sent.
		progress.Report(1);
	}
}
