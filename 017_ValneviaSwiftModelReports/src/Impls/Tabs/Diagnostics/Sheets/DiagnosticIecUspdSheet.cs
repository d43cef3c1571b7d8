/*
 * Defines the IEC power-quality sheet for rows from Converter.GetIecUspdRecords. The tab is named
 * from the IecUspd resource, and each DiagnosticIecUspdReportRecord property maps to a localized
 * header, with "#" for the index. Any unmapped name throws NotImplementedException, so each new
 * record property needs an arm here.
 */
using System.Collections.Generic;
using System;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Sheets
{
	/// <summary>
	/// Shares the host, index, type, serial, address, channel, period and last-poll columns with
	/// the current-measures sheet and adds LastAccountingRecord.
	/// </summary>
	internal class DiagnosticIecUspdSheet : Sheet<DiagnosticIecUspdReportRecord>
	{
		public DiagnosticIecUspdSheet(IReadOnlyList<DiagnosticIecUspdReportRecord> records)
			: base(records)
		{
		}

		public override string Name => Strings.Properties.Resources.IecUspd;

		/// <summary>
		/// Matching is by nameof, so renaming a record property keeps its header, while a property
		/// with no arm fails at this lookup.
		/// </summary>
		protected override string GetHeadByPropertyName(string propertyName)
		{
			// Record names use upper-case phase letters, as in DeltaUAPlus, while the keys use
			// lower case, as in DeltaUaPlus. Frequency columns map Plus and Minus to Positive and
			// Negative keys with the 02 and 04 suffixes kept, so DeltaFMinus04 maps to
			// DeltaFreq04NegativeWithUnit. Up and Down columns map to arrow keys, as UaUp maps to
			// UaWithUpArrow.
			return propertyName switch
			{
				nameof(DiagnosticIecUspdReportRecord.Host) => Strings.Properties.Resources.Host,
				nameof(DiagnosticIecUspdReportRecord.Index) => "#",
				nameof(DiagnosticIecUspdReportRecord.DeviceType) => Strings.Properties.Resources.Type,
				nameof(DiagnosticIecUspdReportRecord.SerialNumber) => Strings.Properties.Resources.SerialNumber,
				nameof(DiagnosticIecUspdReportRecord.Address) => Strings.Properties.Resources.Address,
				nameof(DiagnosticIecUspdReportRecord.PollChannel) => Strings.Properties.Resources.PollChannel,
				nameof(DiagnosticIecUspdReportRecord.PollPeriod) => Strings.Properties.Resources.PollingPeriod,
				nameof(DiagnosticIecUspdReportRecord.LastPoll) => Strings.Properties.Resources.LastPool,
				nameof(DiagnosticIecUspdReportRecord.LastAccountingRecord) => Strings.Properties.Resources.LastAccountingRecord,
				nameof(DiagnosticIecUspdReportRecord.DeltaUAPlus) => Strings.Properties.Resources.DeltaUaPlus,
				nameof(DiagnosticIecUspdReportRecord.DeltaUAMinus) => Strings.Properties.Resources.DeltaUaMinus,
				nameof(DiagnosticIecUspdReportRecord.DeltaUBPlus) => Strings.Properties.Resources.DeltaUbPlus,
				nameof(DiagnosticIecUspdReportRecord.DeltaUBMinus) => Strings.Properties.Resources.DeltaUbMinus,
				nameof(DiagnosticIecUspdReportRecord.DeltaUCPlus) => Strings.Properties.Resources.DeltaUcPlus,
				nameof(DiagnosticIecUspdReportRecord.DeltaUCMinus) => Strings.Properties.Resources.DeltaUcMinus,
				nameof(DiagnosticIecUspdReportRecord.DeltaUPlus) => Strings.Properties.Resources.DeltaUPlus,
				nameof(DiagnosticIecUspdReportRecord.DeltaUMinus) => Strings.Properties.Resources.DeltaUMinus,
				nameof(DiagnosticIecUspdReportRecord.DeltaFPlus02) => Strings.Properties.Resources.DeltaFreq02PositiveWithUnit,
				nameof(DiagnosticIecUspdReportRecord.DeltaFPlus04) => Strings.Properties.Resources.DeltaFreq04PositiveWithUnit,
				nameof(DiagnosticIecUspdReportRecord.DeltaFMinus02) => Strings.Properties.Resources.DeltaFreq02NegativeWithUnit,
				nameof(DiagnosticIecUspdReportRecord.DeltaFMinus04) => Strings.Properties.Resources.DeltaFreq04NegativeWithUnit,
				nameof(DiagnosticIecUspdReportRecord.UUp) => Strings.Properties.Resources.UWithUpArrow,
				nameof(DiagnosticIecUspdReportRecord.UDown) => Strings.Properties.Resources.UWithDownArrow,
				nameof(DiagnosticIecUspdReportRecord.UaUp) => Strings.Properties.Resources.UaWithUpArrow,
				nameof(DiagnosticIecUspdReportRecord.UbUp) => Strings.Properties.Resources.UbWithUpArrow,
				nameof(DiagnosticIecUspdReportRecord.UcUp) => Strings.Properties.Resources.UcWithUpArrow,
				nameof(DiagnosticIecUspdReportRecord.UaDown) => Strings.Properties.Resources.UaWithDownArrow,
				nameof(DiagnosticIecUspdReportRecord.UbDown) => Strings.Properties.Resources.UbWithDownArrow,
				nameof(DiagnosticIecUspdReportRecord.UcDown) => Strings.Properties.Resources.UcWithDownArrow,
				_ => throw new NotImplementedException("Нет описания для " + propertyName)
			};
		}
	}
}
