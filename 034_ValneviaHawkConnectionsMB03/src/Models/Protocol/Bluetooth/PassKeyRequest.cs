/*
 * Packed passkey request: one connection-handle byte, followed with no padding by the peer's
 * BtAddress.
 */
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct PassKeyRequest
    {
        public readonly byte ConnectionHandle;
        public readonly BtAddress Address; // TBtAddress
    }
}
