/*
 * Packed four-byte record that pairs a device's 16-bit application address with its 16-bit ZigBee
 * network address, in that order.
 */
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct AssociationAddress // { uint16_t AppAddress; uint16_t ZigBeeAddress }
    {
        public readonly ushort AppAddress;
        public readonly ushort ZigBeeAddress;
    }
}
