/*
 * Converts the diagnostic tables held by each ValneviaMk01A into report rows made of strings, one
 * list per sheet. Each public method walks the devices in input order. It stamps each row with the
 * owning device's serial number as Host and copies one diagnostic record into one row, formatting
 * times, enums and addresses as text. IEC readings pass through GetIecParameter. The
 * discrete-module method fills its numbered input and output columns by reflection instead of
 * naming each one. Results come back as read-only wrappers over freshly built lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Diagnostics.IEC;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Diagnostics
{
	internal static class Converter
	{
		/// <summary>
		/// Produces one row per current-measure record per device, grouped by device: two devices
		/// with three records each give six rows. An empty device sequence gives an empty list.
		/// </summary>
		public static IReadOnlyList<DiagnosticIecCurrentReportRecord> GetIecCurrentsRecords(IEnumerable<ValneviaMk01A> devices)
		{
			var result = new List<DiagnosticIecCurrentReportRecord>();

			foreach (var device in devices)
			{
				// Read once per device, so every row of that device carries the same Host value.
				var host = device.Common.SerialNumber.Value;
				foreach (var measure in device.Diagnostics.IecDiagnostic.DiagnosticsOfCurrentMeasures.Value.Records)
				{
					// The TimeSpan format drops days, so a period of 90.5 seconds becomes
					// 00:01:30.500 and one of 26 hours shows as 02:00:00.000. Every measured
					// quantity goes through GetIecParameter, so each cell holds either a dash or
					// the value with its IEC address on a second line.
					result.Add(new DiagnosticIecCurrentReportRecord() 
					{ 
						Host = host,
						Index = measure.Index,
						DeviceType = measure.DeviceType,
						SerialNumber = measure.SerialNumber,
						Address = measure.MeterAddress.ToString(),
						PollChannel = measure.Interface.ToString(),
						PollPeriod = measure.PollingAverageInterval.ToString(@"hh\:mm\:ss\.fff"),
						LastPoll = measure.LastAttemptOfPolling.ToString("dd.MM.yyyy HH:mm:ss"),
						DI1 = GetIecParameter(measure.TS1),
						DI2 = GetIecParameter(measure.TS2),
						Ia = GetIecParameter(measure.Ia),
						Ib = GetIecParameter(measure.Ib),
						Ic = GetIecParameter(measure.Ic),
						Ua = GetIecParameter(measure.Ua),
						Ub = GetIecParameter(measure.Ub),
						Uc = GetIecParameter(measure.Uc),
						Uab = GetIecParameter(measure.Uab),
						Ubc = GetIecParameter(measure.Ubc),
						Uca = GetIecParameter(measure.Uca),
						Pa = GetIecParameter(measure.Pa),
						Pb = GetIecParameter(measure.Pb),
						Pc = GetIecParameter(measure.Pc),
						Pabc = GetIecParameter(measure.Pabc),
						Qa = GetIecParameter(measure.Qa),
						Qb = GetIecParameter(measure.Qb),
						Qc = GetIecParameter(measure.Qc),
						Qabc = GetIecParameter(measure.Qabc),
						Sa = GetIecParameter(measure.Sa),
						Sb = GetIecParameter(measure.Sb),
						Sc = GetIecParameter(measure.Sc),
						Sabc = GetIecParameter(measure.Sabc),
						CosFi = GetIecParameter(measure.CosFi),
						Frequency = GetIecParameter(measure.Freq),
						Temperature = GetIecParameter(measure.T)
					});
				}
			}

			return result.AsReadOnly();
		}

		/// <summary>
		/// Same shape as GetIecCurrentsRecords but reads the power-quality table. It adds the time
		/// of the last accounting record and the deviation and over- and under-voltage parameters.
		/// </summary>
		public static IReadOnlyList<DiagnosticIecUspdReportRecord> GetIecUspdRecords(IEnumerable<ValneviaMk01A> devices)
		{
			var result = new List<DiagnosticIecUspdReportRecord>();

			foreach (var device in devices)
			{
				var host = device.Common.SerialNumber.Value;
				foreach (var measure in device.Diagnostics.IecDiagnostic.DiagnosticsOfPowerQuallity.Value.Records)
				{
					result.Add(new DiagnosticIecUspdReportRecord() 
					{ 
						Host = host,
						Index = measure.Index,
						DeviceType = measure.DeviceType,
						SerialNumber = measure.SerialNumber,
						Address = measure.MeterAddress.ToString(),
						PollChannel = measure.Interface.ToString(),
						PollPeriod = measure.PollingPeriod.ToString(@"hh\:mm\:ss\.fff"),
						LastPoll = measure.LastPoll.ToString("dd.MM.yyyy HH:mm:ss"),
						LastAccountingRecord = measure.LastRecord.ToString("dd.MM.yyyy HH:mm:ss"),
						DeltaUAPlus = GetIecParameter(measure.DeltaUap),
						DeltaUAMinus = GetIecParameter(measure.DeltaUam),
						DeltaUBPlus = GetIecParameter(measure.DeltaUbp),
						DeltaUBMinus = GetIecParameter(measure.DeltaUbm),
						DeltaUCPlus = GetIecParameter(measure.DeltaUcp),
						DeltaUCMinus = GetIecParameter(measure.DeltaUcm),
						DeltaUPlus = GetIecParameter(measure.DeltaUp),
						DeltaUMinus = GetIecParameter(measure.DeltaUm),
						DeltaFPlus02 = GetIecParameter(measure.FUp02),
						DeltaFPlus04 = GetIecParameter(measure.FUp04),
						DeltaFMinus02 = GetIecParameter(measure.FDown02),
						DeltaFMinus04 = GetIecParameter(measure.FDown04),
						UUp = GetIecParameter(measure.UOver),
						UDown = GetIecParameter(measure.UDown),
						UaUp = GetIecParameter(measure.UaOver),
						UbUp = GetIecParameter(measure.UbOver),
						UcUp = GetIecParameter(measure.UcOver),
						UaDown = GetIecParameter(measure.UaDown),
						UbDown = GetIecParameter(measure.UbDown),
						UcDown = GetIecParameter(measure.UcDown),
					});
				}
			}

			return result.AsReadOnly();
		}

		/// <summary>
		/// Builds one row per discrete module. Unlike the other methods, it leaves SerialNumber
		/// unset and writes a fixed literal as DeviceType.
		/// </summary>
		public static IReadOnlyList<DiagnosticIecDiscreteModulesReportRecord> GetIecDIRecords(IEnumerable<ValneviaMk01A> devices)
		{
			var result = new List<DiagnosticIecDiscreteModulesReportRecord>();

			foreach (var device in devices)
			{
				var host = device.Common.SerialNumber.Value;
				foreach (var module in device.Diagnostics.IecDiagnostic.DiagnosticsOfDI.Value.Records)
				{
					// The poll channel comes from the device's IEC settings rather than from the
					// module, so all modules of one device show the same channel.
					var row = new DiagnosticIecDiscreteModulesReportRecord()
					{
						Host = host,
						Index = module.Index,
						DeviceType = "Модуль",
						Address = module.Address.ToString(),
						PollChannel = device.IEC.IecPollingChannels.Value.ToString(),
						LastPoll = module.LastAttempt.ToString("dd.MM.yyyy HH:mm:ss"),
						PollPeriod = module.PollingPeriod.ToString(@"hh\:mm\:ss\.fff")
					};

					// Fills the DI-prefixed and then the DO-prefixed columns. The fields set above
					// are not overwritten, because none of their names start with either prefix.
					CopyThruReflection(module, row, "DI");
					CopyThruReflection(module, row, "DO");

					result.Add(row);
				}
			}

			return result.AsReadOnly();
		}

		/// <summary>
		/// Builds rows for the USPD debug table. The device type name is looked up from the
		/// record's serial number through Hope.Instance, and the error messages, software version
		/// and interfaces are copied as they are.
		/// </summary>
		public static IReadOnlyList<DiagnosticUspdReportRecord> GetUspdRecords(IEnumerable<ValneviaMk01A> devices)
		{
			var result = new List<DiagnosticUspdReportRecord>();

			foreach (var device in devices)
			{
				var host = device.Common.SerialNumber.Value;

				foreach (var record in device.Diagnostics.UspdDiagnostic.DebugInfo.Value.DebugRecords)
				{
					result.Add(new DiagnosticUspdReportRecord() 
					{ 
						Host = host,
						Index = record.Index,
						DeviceType = Hope.Instance.GetDeviceInfo(record.SerialNumber).DeviceName,
						SerialNumber = record.SerialNumber,
						Address = record.MeterAddress.ToString(),
						PollChannel = record.PollingParameters.Channel.ToString(),
						LastSuccessPoll = record.TimeOfLastSuccesPolling.ToString("dd.MM.yyyy HH:mm:ss"),
						TimeDifference = record.TimeDifference.ToString(),
						IntervalRecordingTime = record.TimeOfIntervalProfileDownload.ToString("dd.MM.yyyy HH:mm:ss"),
						DailyRecordingTime = record.TimeOfDayProfileDownload.ToString("dd.MM.yyyy HH:mm:ss"),
						MonthlyRecordingTime = record.TimeOfMonthProfileDownload.ToString("dd.MM.yyyy HH:mm:ss"),
						Diagnostic = record.ErrorMessages,
						CommunicationSoftwareVersion = record.SoftwareVersion,
						Interfaces = record.MeterInterfaces,
						LastPoll = record.TimeOfLastCommunication.ToString("dd.MM.yyyy HH:mm:ss"),
					});
				}
			}

			return result.AsReadOnly();
		}

		/// <summary>
		/// A NaN reading becomes "-". Otherwise the result is the value, a newline, then "IEC:" and
		/// the address: Value 230.5 with Address 1001 gives "230.5" and "IEC:1001" on two lines.
		/// The float is formatted with the current culture, so the decimal separator may be a
		/// comma.
		/// </summary>
		private static string GetIecParameter(IecParam param)
		{
			return 
				float.IsNaN(param.Value) ? "-" :
				$"{param.Value}{System.Environment.NewLine}IEC:{param.Address}";
		}

		/// <summary>
		/// Pairs properties by position: the i-th target property whose name starts with the prefix
		/// receives the i-th IecParam value from the source's same-prefixed properties, each in the
		/// order GetProperties returns them. DI1 therefore lands in DI1 only while both lists line
		/// up one to one.
		/// </summary>
		private static void CopyThruReflection(DiDiagnosticRecord source, DiagnosticIecDiscreteModulesReportRecord target, string propertyNameStartWith)
		{
			// OfType keeps only IecParam values, so a prefixed source property of another type, or
			// one holding null, is dropped and shifts every later pairing.
			var sourceValues = source.GetType()
				.GetProperties()
				.Where(p => p.Name.StartsWith(propertyNameStartWith))
				.Select(p => p.GetValue(source))
				.OfType<IecParam>()
				.ToArray();

			var targetProperties = target.GetType()
				.GetProperties()
				.Where(p => p.Name.StartsWith(propertyNameStartWith))
				.ToArray();

			// The loop runs over the target properties, so the source has to supply at least as
			// many values as the target has prefixed properties.
			for (int i = 0; i < targetProperties.Length; i++)
				targetProperties[i].SetValue(target, GetIecParameter(sourceValues[i]));
		}
	}
}
