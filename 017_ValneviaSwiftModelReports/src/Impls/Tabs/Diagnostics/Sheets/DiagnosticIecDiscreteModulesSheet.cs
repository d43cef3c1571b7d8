/*
 * Defines the IEC discrete-module sheet for rows from Converter.GetIecDIRecords. The tab is named
 * from the IecDM resource, and every DiagnosticIecDiscreteModulesReportRecord property name maps
 * to a header. Besides seven descriptive columns, the sheet covers thirty-two DI and sixteen DO
 * columns. Converter fills those columns by reflection using the same prefixes, but this switch
 * lists each one explicitly with its own resource.
 */
using System.Collections.Generic;
using System;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Sheets
{
	/// <summary>
	/// Its rows come from the one Converter method that fills columns by name prefix rather than by
	/// explicit assignment.
	/// </summary>
	internal class DiagnosticIecDiscreteModulesSheet : Sheet<DiagnosticIecDiscreteModulesReportRecord>
	{
		public DiagnosticIecDiscreteModulesSheet(IReadOnlyList<DiagnosticIecDiscreteModulesReportRecord> records)
			: base(records)
		{
		}

		/// <summary>
		/// The tab title is the IecDM resource string.
		/// </summary>
		public override string Name => Strings.Properties.Resources.IecDM;

		/// <summary>
		/// A property name not matched here throws NotImplementedException. Widening the record
		/// with, for example, DI33 or DO17 needs a new arm and a matching resource string.
		/// Converter's prefix-based copy would fill such a property from a matching source property
		/// without any change, but the header lookup would still throw until an arm is added.
		/// </summary>
		protected override string GetHeadByPropertyName(string propertyName)
		{
			// Arms cover Host, Index, DeviceType, Address, PollChannel, PollPeriod and LastPoll,
			// then DI1 to DI32 and DO1 to DO16. Each numbered column maps to the resource of the
			// same name, so DI7 is headed by Resources.DI7. Unlike the current and USPD sheets
			// there is no SerialNumber arm, and LastPoll uses the LastPool key.
			return propertyName switch
			{
				nameof(DiagnosticIecDiscreteModulesReportRecord.Host) => Strings.Properties.Resources.Host,
				nameof(DiagnosticIecDiscreteModulesReportRecord.Index) => "#",
				nameof(DiagnosticIecDiscreteModulesReportRecord.DeviceType) => Strings.Properties.Resources.Type,
				nameof(DiagnosticIecDiscreteModulesReportRecord.Address) => Strings.Properties.Resources.Address,
				nameof(DiagnosticIecDiscreteModulesReportRecord.PollChannel) => Strings.Properties.Resources.PollChannel,
				nameof(DiagnosticIecDiscreteModulesReportRecord.PollPeriod) => Strings.Properties.Resources.PollingPeriod,
				nameof(DiagnosticIecDiscreteModulesReportRecord.LastPoll) => Strings.Properties.Resources.LastPool,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI1) => Strings.Properties.Resources.DI1,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI2) => Strings.Properties.Resources.DI2,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI3) => Strings.Properties.Resources.DI3,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI4) => Strings.Properties.Resources.DI4,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI5) => Strings.Properties.Resources.DI5,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI6) => Strings.Properties.Resources.DI6,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI7) => Strings.Properties.Resources.DI7,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI8) => Strings.Properties.Resources.DI8,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI9) => Strings.Properties.Resources.DI9,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI10) => Strings.Properties.Resources.DI10,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI11) => Strings.Properties.Resources.DI11,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI12) => Strings.Properties.Resources.DI12,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI13) => Strings.Properties.Resources.DI13,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI14) => Strings.Properties.Resources.DI14,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI15) => Strings.Properties.Resources.DI15,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI16) => Strings.Properties.Resources.DI16,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI17) => Strings.Properties.Resources.DI17,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI18) => Strings.Properties.Resources.DI18,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI19) => Strings.Properties.Resources.DI19,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI20) => Strings.Properties.Resources.DI20,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI21) => Strings.Properties.Resources.DI21,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI22) => Strings.Properties.Resources.DI22,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI23) => Strings.Properties.Resources.DI23,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI24) => Strings.Properties.Resources.DI24,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI25) => Strings.Properties.Resources.DI25,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI26) => Strings.Properties.Resources.DI26,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI27) => Strings.Properties.Resources.DI27,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI28) => Strings.Properties.Resources.DI28,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI29) => Strings.Properties.Resources.DI29,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI30) => Strings.Properties.Resources.DI30,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI31) => Strings.Properties.Resources.DI31,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DI32) => Strings.Properties.Resources.DI32,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO1) => Strings.Properties.Resources.DO1,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO2) => Strings.Properties.Resources.DO2,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO3) => Strings.Properties.Resources.DO3,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO4) => Strings.Properties.Resources.DO4,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO5) => Strings.Properties.Resources.DO5,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO6) => Strings.Properties.Resources.DO6,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO7) => Strings.Properties.Resources.DO7,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO8) => Strings.Properties.Resources.DO8,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO9) => Strings.Properties.Resources.DO9,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO10) => Strings.Properties.Resources.DO10,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO11) => Strings.Properties.Resources.DO11,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO12) => Strings.Properties.Resources.DO12,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO13) => Strings.Properties.Resources.DO13,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO14) => Strings.Properties.Resources.DO14,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO15) => Strings.Properties.Resources.DO15,
				nameof(DiagnosticIecDiscreteModulesReportRecord.DO16) => Strings.Properties.Resources.DO16,
				_ => throw new NotImplementedException("Нет описания для " + propertyName)
			};
		}
	}
}
