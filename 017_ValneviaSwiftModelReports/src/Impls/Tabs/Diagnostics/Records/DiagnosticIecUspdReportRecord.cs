/*
 * Mutable property bag for one row of IEC USPD diagnostics: identification, poll details and
 * LastAccountingRecord, then string values in named groups. Only Index is an integer.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records
{
	internal class DiagnosticIecUspdReportRecord
	{
		public string Host { get; set; }
		public int Index { get; set; }
		public string DeviceType { get; set; }
		public string SerialNumber { get; set; }
		public string Address { get; set; }
		public string PollChannel { get; set; }
		public string PollPeriod { get; set; }
		public string LastPoll { get; set; }
		public string LastAccountingRecord { get; set; }
		/// <summary>
		/// Delta values come in Plus/Minus pairs for each phase letter and overall, then F pairs
		/// tagged 02 and 04. The U group below uses Up/Down pairs in the same way.
		/// </summary>
		public string DeltaUAPlus { get; set; }
		public string DeltaUAMinus { get; set; }
		public string DeltaUBPlus { get; set; }
		public string DeltaUBMinus { get; set; }
		public string DeltaUCPlus { get; set; }
		public string DeltaUCMinus { get; set; }
		public string DeltaUPlus { get; set; }
		public string DeltaUMinus { get; set; }
		public string DeltaFPlus02 { get; set; }
		public string DeltaFPlus04 { get; set; }
		public string DeltaFMinus02 { get; set; }
		public string DeltaFMinus04 { get; set; }
		public string UUp { get; set; }
		public string UDown { get; set; }
		public string UaUp { get; set; }
		public string UbUp { get; set; }
		public string UcUp { get; set; }
		public string UaDown { get; set; }
		public string UbDown { get; set; }
		public string UcDown { get; set; }
	}
}
