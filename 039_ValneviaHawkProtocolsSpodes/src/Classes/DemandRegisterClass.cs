/*
 * Constants for the demand register: its class id and the attribute indexes, from the current
 * average value at 2 through the number of periods at 9.
 */
using System.Runtime.CompilerServices;

namespace Valnevia.Hawk.Protocols.Spodes.Classes
{
	public static class DemandRegisterClass
	{
		public const SpodesClass CID = SpodesClass.DemandRegister;
		public static class Attr
		{
			public const byte CurrentAverageValue = 2;
			public const byte LastAverageValue = 3;

			public const byte ScalerUnit = 4;
			public const byte Status = 5;

			public const byte CaptureTime = 6;
			public const byte StartTimeCurrent = 7;

			public const byte Period = 8;
			public const byte NumberOfPeriods = 9;
		}
	}
}
