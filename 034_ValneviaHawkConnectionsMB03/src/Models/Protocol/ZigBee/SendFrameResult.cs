/*
 * Packed four-byte ZigBee send result: a 16-bit status, then the 16-bit address of the device
 * concerned.
 */
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct SendFrameResult 
    {
        public readonly ushort Status;
        public readonly ushort Address; // that device
    }
}
