/*
 * Mutable property bag for one row of the USPD diagnostics sheet. DiagnosticUspdSheet supplies a
 * header for each of its 15 properties, and every value except the integer Index is a preformatted
 * string.
 */
namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records
{
	internal class DiagnosticUspdReportRecord
	{
		public string Host { get; set; }
		public int Index { get; set; }
		public string DeviceType { get; set; }
		public string SerialNumber { get; set; }
		public string Address { get; set; }
		public string PollChannel { get; set; }
		public string LastSuccessPoll { get; set; }
		public string TimeDifference { get; set; }
		public string IntervalRecordingTime { get; set; }
		public string DailyRecordingTime { get; set; }
		public string MonthlyRecordingTime { get; set; }
		public string Diagnostic { get; set; }
		public string CommunicationSoftwareVersion { get; set; }
		public string Interfaces { get; set; }
		public string LastPoll { get; set; }
	}
}
