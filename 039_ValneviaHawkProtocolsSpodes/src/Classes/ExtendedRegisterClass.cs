/*
 * Class id and attribute indexes 2 to 5 of the extended register, from its value through capture
 * time.
 */
using System.Runtime.CompilerServices;
using static Valnevia.Hawk.Protocols.Spodes.Helpers;

namespace Valnevia.Hawk.Protocols.Spodes.Classes
{
	public static class ExtendedRegisterClass
	{
		public const SpodesClass CID = SpodesClass.ExtendedRegister;
		public static class Attr
		{
			public const byte Value = 2;

			public const byte ScalerUnit = 3;
			public const byte Status = 4;

			public const byte CaptureTime = 5;
		}
	}
}
