/*
 * Mutable property bag for one row of IEC diagnostic data: identification and poll details,
 * followed by measured values. Every value except the integer Index is a string, so formatting and
 * units must be applied before the record is filled.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records
{
	internal class DiagnosticIecCurrentReportRecord
	{
		public string Host { get; set; }
		public int Index { get; set; }
		public string DeviceType { get; set; }
		public string SerialNumber { get; set; }
		public string Address { get; set; }
		public string PollChannel { get; set; }
		public string PollPeriod { get; set; }
		public string LastPoll { get; set; }
		public string DI1 { get; set; }
		public string DI2 { get; set; }
		/// <summary>
		/// From here the properties come in letter groups suffixed a, b and c. Uab, Ubc and Uca
		/// pair the letters, and the P, Q and S groups each add an abc entry.
		/// </summary>
		public string Ia { get; set; }
		public string Ib { get; set; }
		public string Ic { get; set; }
		public string Ua { get; set; }
		public string Ub { get; set; }
		public string Uc { get; set; }
		public string Uab { get; set; }
		public string Ubc { get; set; }
		public string Uca { get; set; }
		public string Pa { get; set; }
		public string Pb { get; set; }
		public string Pc { get; set; }
		public string Pabc { get; set; }
		public string Qa { get; set; }
		public string Qb { get; set; }
		public string Qc { get; set; }
		public string Qabc { get; set; }
		public string Sa { get; set; }
		public string Sb { get; set; }
		public string Sc { get; set; }
		public string Sabc { get; set; }
		public string Temperature { get; set; }
		public string Frequency { get; set; }
		public string CosFi { get; set; }
	}
}
