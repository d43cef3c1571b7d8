/*
 * Packed two-byte result of a Bluetooth passkey confirmation: the connection-handle byte comes
 * first, and the result stays a raw byte with no enum type.
 */
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	readonly struct PassKeyConfirm// { uint8_t ConnectionHandle uint8_t Result }
	{
		public readonly byte ConnectionHandle;
		public readonly byte Result; // EnmBluetooth PasskeyConfirmResult
	}
}
