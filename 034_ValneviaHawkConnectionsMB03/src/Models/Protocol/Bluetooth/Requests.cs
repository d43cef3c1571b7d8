using System.Runtime.InteropServices;
using Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;
using Valnevia.Hawk.Connections.MB03.Models.Bluetooth;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth
{
    /// <summary>TBluetoothConnectionOpen: { TBtAddress Address; uint8_t Phy }.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct OpenConnection
    {
        public readonly BtAddress Address;
        public readonly BtPHY Phy;

        public OpenConnection(string address, BtAddressType addressType, BtPHY phy)
        {
            Address = new BtAddress(address, addressType);
            Phy = phy;
        }
    }

    /// <summary>{ uint8_t ConnectionHandle }.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct CloseConnection
    {
        public readonly byte ConnectionHandle;

        public CloseConnection(byte connectionHandle) => ConnectionHandle = connectionHandle;
    }

    /// <summary>The answer to a passkey request: { uint8_t ConnectionHandle; uint32_t Passkey }.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct PassKeyAnswer
    {
        public readonly byte ConnectionHandle;
        public readonly uint Passkey;

        /// <summary>The PIN is the decimal passkey the meter shows, e.g. "004321".</summary>
        public PassKeyAnswer(byte connectionHandle, string pin)
        {
            ConnectionHandle = connectionHandle;
            Passkey = uint.Parse(pin);
        }
    }
}
