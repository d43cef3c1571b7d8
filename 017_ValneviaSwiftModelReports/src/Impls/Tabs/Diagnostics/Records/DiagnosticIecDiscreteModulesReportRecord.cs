/*
 * Mutable property bag for one row of IEC discrete-module diagnostics: device identification and
 * poll details, then one string per DI and DO channel. Every value except the integer Index is a
 * string, so whoever fills the record formats the values in advance.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records
{
	/// <summary>
	/// Holds 55 properties in all: seven shared fields (Host through LastPoll) plus 48 channel
	/// fields.
	/// </summary>
	internal class DiagnosticIecDiscreteModulesReportRecord
	{
		public string Host { get; set; }
		public int Index { get; set; }
		public string DeviceType { get; set; }
		public string Address { get; set; }
		public string PollChannel { get; set; }
		public string PollPeriod { get; set; }
		public string LastPoll { get; set; }
		/// <summary>
		/// Thirty-two input properties, DI1 through DI32, numbered from 1 without gaps.
		/// </summary>
		public string DI1 { get; set; }
		public string DI2 { get; set; }
		public string DI3 { get; set; }
		public string DI4 { get; set; }
		public string DI5 { get; set; }
		public string DI6 { get; set; }
		public string DI7 { get; set; }
		public string DI8 { get; set; }
		public string DI9 { get; set; }
		public string DI10 { get; set; }
		public string DI11 { get; set; }
		public string DI12 { get; set; }
		public string DI13 { get; set; }
		public string DI14 { get; set; }
		public string DI15 { get; set; }
		public string DI16 { get; set; }
		public string DI17 { get; set; }
		public string DI18 { get; set; }
		public string DI19 { get; set; }
		public string DI20 { get; set; }
		public string DI21 { get; set; }
		public string DI22 { get; set; }
		public string DI23 { get; set; }
		public string DI24 { get; set; }
		public string DI25 { get; set; }
		public string DI26 { get; set; }
		public string DI27 { get; set; }
		public string DI28 { get; set; }
		public string DI29 { get; set; }
		public string DI30 { get; set; }
		public string DI31 { get; set; }
		public string DI32 { get; set; }
		/// <summary>
		/// Sixteen output properties, DO1 through DO16; unlike DiagnosticIecCurrentReportRecord,
		/// this record has no SerialNumber.
		/// </summary>
		public string DO1 { get; set; }
		public string DO2 { get; set; }
		public string DO3 { get; set; }
		public string DO4 { get; set; }
		public string DO5 { get; set; }
		public string DO6 { get; set; }
		public string DO7 { get; set; }
		public string DO8 { get; set; }
		public string DO9 { get; set; }
		public string DO10 { get; set; }
		public string DO11 { get; set; }
		public string DO12 { get; set; }
		public string DO13 { get; set; }
		public string DO14 { get; set; }
		public string DO15 { get; set; }
		public string DO16 { get; set; }
	}
}
