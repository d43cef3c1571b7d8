/*
 * Defines the device-page sheet, named by the Device resource, with three columns whose headers
 * come from localized resources. Any other property name passed in throws NotImplementedException,
 * so a new property on DiagnosticDeviceReportRecord needs its own arm in the switch.
 */
using System.Collections.Generic;
using System;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Sheets
{
	internal class DiagnosticDeviceSheet : Sheet<DiagnosticDeviceReportRecord>
	{
		public DiagnosticDeviceSheet(IReadOnlyList<DiagnosticDeviceReportRecord> records)
			: base(records)
		{
		}

		public override string Name => Strings.Properties.Resources.Device;

		protected override string GetHeadByPropertyName(string propertyName)
		{
			return propertyName switch
			{
				nameof(DiagnosticDeviceReportRecord.DeviceName) => Strings.Properties.Resources.Device,
				nameof(DiagnosticDeviceReportRecord.Parameter) => Strings.Properties.Resources.Parameter,
				nameof(DiagnosticDeviceReportRecord.Value) => Strings.Properties.Resources.Value,
				_ => throw new NotImplementedException("Нет описания для " + propertyName)
			};
		}
	}
}
