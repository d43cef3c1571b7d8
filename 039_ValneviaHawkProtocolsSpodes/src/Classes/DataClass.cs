/*
 * Lists the data object's class id, its value attribute index and the logical names of the data
 * objects addressed through it, such as serial number, device type, manufacturer and various event
 * dates. Each name is a six-part dot-separated string constant. A caller pairs CID, one LN entry
 * and Attr.Value to address a single value.
 */
using System;

using static System.BitConverter;
using static System.Convert;
using static System.Math;

using static Valnevia.Hawk.Protocols.Spodes.Helpers;
using CodeString = System.String;

namespace Valnevia.Hawk.Protocols.Spodes.Classes
{
	public static class DataClass
	{
		public const SpodesClass CID = SpodesClass.Data;
		public static class Attr
		{
			public const byte Value = 0x02;
		}
		public static class LN
		{
			/// <summary>
			/// CodeString is an alias of System.String, so the entries declared as string at the
			/// end of this class have the same type.
			/// </summary>
			public const CodeString SerialNumber = "0.0.96.1.0.255";
			public const CodeString DeviceType = "0.0.96.1.1.255";
			public const CodeString DeviceLogicalName = "0.0.42.0.0.255";
			public const CodeString ManufacturerName = "0.0.96.1.3.255";
			public const CodeString ProductionDate = "0.0.96.1.4.255";

			public const CodeString RealFirmwareId = "1.0.0.2.128.255";

			public const CodeString LastCalendarActivationDate = "0.0.96.2.7.255";
			public const CodeString LastCaseOpenDate = "0.0.96.20.1.255";
			public const CodeString LastTerminalCoverOpenDate = "0.0.96.20.6.255";

			public const CodeString LastMPSensorActivation = "0.0.96.20.16.255";
			public const CodeString LastCommModuleSensorActivationDate = "0.0.96.50.46.255";

			public const CodeString LastFirmwareChangeDate = "0.0.96.2.13.255";
			public const CodeString LastConfigurationDate = "0.0.96.2.1.255";
	
			#region протокол

			/// <summary>
			/// Several entries in this region end in a value other than 255, unlike the names above
			/// it.
			/// </summary>
			public const CodeString ObisInStatusChnJrn = "0.0.128.9.56.5";
			public const CodeString ValueTransmittedByPu = "0.0.128.9.56.7";
			public const CodeString ReadAttributeValueFromPu = "0.0.128.9.56.9";
			public const CodeString EventConfigObjectDefinition = "0.0.21.0.128.255";

			public const string ElehantDescriptionInProfile = "0.0.194.7.0.1";
			public const string ElehantDescriptionInDayProfile = "0.0.198.2.0.1";

			#endregion
		}
	}
}
