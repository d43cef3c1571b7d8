/*
 * Builds the connection-open request frame by serializing ConnectionOpenData into its 8-byte
 * payload under command 0x33 over BLE. The resulting frame is a Request of protocol version V0.
 */
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.Advertising;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol
{
    public static class FrameFactory
    {
        public static SiLabFrame CreateConnectionOpen(ConnectionOpenData data)
        {
            return new SiLabFrame(CommandCode.BleConnectionOpen_0x33, data.ToArray(), WirelessProtocol.BLE);
        }
    }
}
