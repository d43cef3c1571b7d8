using Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth;

/// <summary>
/// Pack = 1 keeps IdleTimeoutRest right after ChannelId with no alignment gap. Total size depends
/// on BtAddress.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
readonly struct ConnectionInfo            // struct __attribute__((packed)) { uint8_t ConnectionHandle ;  TBtAddress Address; 
{                                        // uint8_t Handle; uint16_t MTU; EnmBluetoothChannelId ChannelId; uint32_t IdleTimeoutRest }        //  { { uint8_t Address[6];  EnmBluetoothAddressType PublicOrRandom }
    public readonly byte              ConnectionHandle;
    public readonly BtAddress         Address;
    public readonly byte              Handle;
    /// <summary>
    /// MTU is a 16-bit little-endian value on common .NET hosts. Field order must stay as in the
    /// packed source struct.
    /// </summary>
    public readonly ushort            MTU;
    public readonly BtChannelId     ChannelId;
    public readonly uint              IdleTimeoutRest;
}
