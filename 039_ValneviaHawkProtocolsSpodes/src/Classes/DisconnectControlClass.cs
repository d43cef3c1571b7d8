/*
 * Constants addressing the disconnect control object. Method and attribute indexes are numbered
 * separately, so 2 is Reconnect as a method but OutputState as an attribute.
 */
using static Valnevia.Hawk.Protocols.Spodes.Helpers;

namespace Valnevia.Hawk.Protocols.Spodes.Classes
{
	public static class DisconnectControlClass
	{
		public const SpodesClass CID = SpodesClass.DisconnectControl;
		public static class Attr
		{
			public const byte OutputState = 2;  
			public const byte ControlState = 3; 
			public const byte ControlMode = 4;
		}
		public static class Method
		{
			public const byte Disconnect = 1;
			public const byte Reconnect = 2;
		}
		public static class LN
		{
			public const string MainRelayABC = "0.0.96.3.10.255";
		}
	}
}
