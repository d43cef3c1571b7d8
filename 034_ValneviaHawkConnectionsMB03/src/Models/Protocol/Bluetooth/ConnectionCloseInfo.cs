using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth;

/// <summary>
/// Pack = 1 removes padding, giving 1 + 2 + 1 = 4 bytes that match the packed source layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
readonly struct ConnectionCloseInfo// struct __attribute__((packed)) { uint8_t ConnectionHandle uint16_t Reason uint8_t RestConnectionCount }
{
    public readonly byte  ConnectionHandle;
    /// <summary>
    /// Reason is 16-bit on the wire and is read in host byte order.
    /// </summary>
    public readonly short Reason;           // 0x0000/0x0104 - Bluetooth Connection Timeout - Удaленное соединение отвалилось само; 0x0210 по команде Close
    public readonly byte  RestConnectionCount;
}
