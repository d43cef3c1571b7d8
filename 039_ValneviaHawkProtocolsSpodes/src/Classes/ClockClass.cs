/*
 * Holds the clock object's class id, attribute and method indexes and its logical name as
 * constants for building requests.
 */
using System;

using static System.Convert;
using ClockType = System.DateTime;
using TimeZoneType = System.Int16;
using TimePointType = System.UInt16;
using static System.Text.Encoding;

using static Valnevia.Hawk.Protocols.Spodes.Helpers;

namespace Valnevia.Hawk.Protocols.Spodes.Classes
{
	/// <summary>
	/// Константы класса часов
	/// </summary>
	public static class ClockClass
	{
		public const SpodesClass CID = SpodesClass.Clock;
		public static class Attr
		{
			/// <summary>
			/// Attribute indexes begin at 2; the method index 6 below is counted separately from
			/// these.
			/// </summary>
			public const byte Time = 2;
			public const byte TimeZone = 3;
			public const byte Status = 4;
			public const byte DaylightSavingBegin = 5;
			public const byte DaylightSavingEnd = 6;
			public const byte DaylightSavingDeviation = 7;
			public const byte DaylightSavindEnabled = 8;
		}
		public static class LN
		{
			/// <summary>
			/// Logical name written as six dot-separated numbers.
			/// </summary>
			public const string Clock = "0.0.1.0.0.255";
		}
		public static class Method
		{
			public const byte ShiftTime = 6;
		}
	}
}
