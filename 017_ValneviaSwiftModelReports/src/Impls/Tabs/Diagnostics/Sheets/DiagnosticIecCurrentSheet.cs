/*
 * Defines the IEC current-measures sheet for rows from Converter.GetIecCurrentsRecords. The tab is
 * named from the IecCurrent resource, and each DiagnosticIecCurrentReportRecord property name maps
 * to a column header. Headers come from localized resources, except the index column, which uses
 * the literal "#".
 */
using System;
using System.Collections.Generic;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Sheets
{
	/// <summary>
	/// Adds only a tab name and a header lookup on top of Sheet&lt;T&gt;, which is given the record
	/// list.
	/// </summary>
	internal class DiagnosticIecCurrentSheet : Sheet<DiagnosticIecCurrentReportRecord>
	{
		public DiagnosticIecCurrentSheet(IReadOnlyList<DiagnosticIecCurrentReportRecord> records)
			: base(records)
		{
		}

		public override string Name => Strings.Properties.Resources.IecCurrent;

		/// <summary>
		/// Matching is by exact property name through nameof, so renaming a record property keeps
		/// this mapping in step. Adding a property without an arm makes this method throw
		/// NotImplementedException for that name.
		/// </summary>
		protected override string GetHeadByPropertyName(string propertyName)
		{
			// Ib maps to the IbOrInWithUnit key, while Ia and Ic use the plain WithUnit pattern.
			// CosFi is the only measured quantity whose key lacks WithUnit, and LastPoll maps to
			// the LastPool key. Arm order does not affect lookup, so Temperature and Frequency
			// need not follow the record's order.
			return propertyName switch
			{
				nameof(DiagnosticIecCurrentReportRecord.Host) => Strings.Properties.Resources.Host,
				nameof(DiagnosticIecCurrentReportRecord.Index) => "#",
				nameof(DiagnosticIecCurrentReportRecord.DeviceType) => Strings.Properties.Resources.Type,
				nameof(DiagnosticIecCurrentReportRecord.SerialNumber) => Strings.Properties.Resources.SerialNumber,
				nameof(DiagnosticIecCurrentReportRecord.Address) => Strings.Properties.Resources.Address,
				nameof(DiagnosticIecCurrentReportRecord.PollChannel) => Strings.Properties.Resources.PollChannel,
				nameof(DiagnosticIecCurrentReportRecord.PollPeriod) => Strings.Properties.Resources.PollingPeriod,
				nameof(DiagnosticIecCurrentReportRecord.LastPoll) => Strings.Properties.Resources.LastPool,
				nameof(DiagnosticIecCurrentReportRecord.DI1) => Strings.Properties.Resources.DI1,
				nameof(DiagnosticIecCurrentReportRecord.DI2) => Strings.Properties.Resources.DI2,
				nameof(DiagnosticIecCurrentReportRecord.Ia) => Strings.Properties.Resources.IaWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Ib) => Strings.Properties.Resources.IbOrInWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Ic) => Strings.Properties.Resources.IcWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Ua) => Strings.Properties.Resources.UaWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Ub) => Strings.Properties.Resources.UbWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Uc) => Strings.Properties.Resources.UcWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Uab) => Strings.Properties.Resources.UabWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Ubc) => Strings.Properties.Resources.UbcWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Uca) => Strings.Properties.Resources.UcaWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Pa) => Strings.Properties.Resources.PaWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Pb) => Strings.Properties.Resources.PbWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Pc) => Strings.Properties.Resources.PcWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Pabc) => Strings.Properties.Resources.PabcWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Qa) => Strings.Properties.Resources.QaWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Qb) => Strings.Properties.Resources.QbWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Qc) => Strings.Properties.Resources.QcWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Qabc) => Strings.Properties.Resources.QabcWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Sa) => Strings.Properties.Resources.SaWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Sb) => Strings.Properties.Resources.SbWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Sc) => Strings.Properties.Resources.ScWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Sabc) => Strings.Properties.Resources.SabcWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Temperature) => Strings.Properties.Resources.TWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.Frequency) => Strings.Properties.Resources.FWithUnit,
				nameof(DiagnosticIecCurrentReportRecord.CosFi) => Strings.Properties.Resources.CosFi,
				_ => throw new NotImplementedException("Нет описания для " + propertyName)
			};
		}
	}
}
