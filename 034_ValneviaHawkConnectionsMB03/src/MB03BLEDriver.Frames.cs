using System.Text;
using Microsoft.Extensions.Logging;
using Valnevia.Hawk.Connections.MB03.Enums;
using Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;
using Valnevia.Hawk.Connections.MB03.Models;
using Valnevia.Hawk.Connections.MB03.Models.Bluetooth;
using Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth;
using Valnevia.Hawk.Extensions;

namespace Valnevia.Hawk.Connections.MB03
{
    /// <summary>The MB03 frames the BLE driver reads: scanner reports, passkey requests, opened links.</summary>
    internal sealed partial class MB03BLEDriver
    {
        private const int ScanerReportHeaderSize = 10;
        private const byte CompleteLocalName = 0x09, ShortenedLocalName = 0x08;

        /// <summary>
        /// A scanner report: address (6), address type, PHY, RSSI, advertising length, then the
        /// advertising elements (length, type, value). The serial number is the digits of the
        /// advertised name. With a dictionary, a device already reported gives null.
        /// </summary>
        private BleLorlaVex? ProcessBleScanerReport(ReadOnlySpan<byte> data, Dictionary<string, BleLorlaVex>? discovered)
        {
            if (data.Length < ScanerReportHeaderSize) return null;
            var address = data.ReadValue<BtAddress>();
            var phy = (BtPHY)data[7];
            var rssi = (sbyte)data[8];
            var name = string.Empty;
            var adv = data[ScanerReportHeaderSize..];
            while (adv.Length >= 2 && adv[0] > 0 && adv[0] < adv.Length)
            {
                if (adv[1] is CompleteLocalName or ShortenedLocalName) name = Encoding.ASCII.GetString(adv.Slice(2, adv[0] - 1));
                adv = adv[(adv[0] + 1)..];
            }

            var key = address.ToString();
            var device = new BleLorlaVex(name, new string(name.Where(char.IsDigit).ToArray()), address, rssi, phy, address.Type);
            if (discovered != null && !discovered.TryAdd(key, device)) return null;
            return device;
        }

        /// <summary>A passkey request for the address being opened gives its connection handle.</summary>
        private bool ProcessPasskeyRequest(ReadOnlyMemory<byte> frame, BtAddress address, out byte connectionHandle)
        {
            var data = MB03Driver.ExtractData(frame);
            connectionHandle = Consts.InvalidHandle;
            if (data.Length < System.Runtime.CompilerServices.Unsafe.SizeOf<PassKeyRequest>()) return false;
            var request = data.ReadValue<PassKeyRequest>();
            if (!request.Address.Equals(address)) return false;
            connectionHandle = request.ConnectionHandle;
            return true;
        }

        /// <summary>
        /// The link to the address is open: its handle is taken. A refused passkey marks the
        /// password as wrong.
        /// </summary>
        private bool ProcessConnectionOpen(ReadOnlyMemory<byte> frame, BtAddress address, ref byte connectionHandle)
        {
            var header = frame.Span.PeekValue<FrameHeader>();
            var data = MB03Driver.ExtractData(frame);
            if (header.Command == MB03Command.evBluetoothPasskeyConfirmResult)
            {
                var confirm = data.ReadValue<PassKeyConfirm>();
                _incorrectPassowrd = confirm.Result != 0;
                return false;
            }
            if (header.Command != MB03Command.evBluetoothConnectionOpenInfo ||
                data.Length < System.Runtime.CompilerServices.Unsafe.SizeOf<ConnectionInfo>()) return false;
            var info = data.ReadValue<ConnectionInfo>();
            if (!info.Address.Equals(address))
            {
                _logger.LogTrace("Открыто соединение с другим устройством {Address}", info.Address);
                return false;
            }
            connectionHandle = info.ConnectionHandle;
            return true;
        }
    }
}
