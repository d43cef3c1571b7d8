/*
 * Constants for profile objects: the class id, attribute indexes 2 to 8 from buffer to profile
 * entries, and four profile logical names.
 */
namespace Valnevia.Hawk.Protocols.Spodes.Classes
{
	public static class GenericProfileClass
	{
		public const SpodesClass CID = SpodesClass.GenericProfile;
		public static class Attr
		{
			public const byte Buffer = 2;
			public const byte CaptureObjects = 3;
			public const byte CapturePeriod = 4;
			public const byte SortMethod = 5;
			public const byte SortObject = 6;
			public const byte EntriesInUse = 7;
			public const byte ProfileEntries = 8;
		}
		public static class LN
		{
			/// <summary>
			/// All four profiles share the class id and attribute indexes above; only the logical
			/// name differs.
			/// </summary>
			public const string Profile = "1.0.99.1.0.255";
			public const string DayProfile = "1.0.98.2.0.255";
			public const string MonthProfile = "1.0.98.1.0.255";
			public const string ScalersHistoryProfile = "0.0.21.0.130.255";
		}
	}
}
