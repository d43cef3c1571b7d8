/*
 * Renders a frame's payload for logging. Four command codes are decoded into their typed data
 * classes; anything else is shown as space-separated hex, or as no data.
 */
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.Advertising;
using Valnevia.Swift.Utils.Helpers;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol
{
    internal static class SiLabFrameToStringer
    {
        public static string DataToString(SiLabFrame frame)
        {
            switch (frame.CommandCode)
            {
                case CommandCode.BleScanerReport_0x32:
                    var data = new BleScannerReportData(frame.Data);
                    return $"Данные = {data}";

                case CommandCode.BluetoothConnectionOpenedInfo_0x2D:
                    // BluetoothConnectionOpenedInfoData and BluetoothFrameFromRemoteNodeData throw
                    // ProtocolException on a wrong size, and that exception escapes from
                    // SiLabFrame.ToString.
                    return $"{new BluetoothConnectionOpenedInfoData(frame.Data)}";
                case CommandCode.BluetoothStatusConnectionClose_0x2A:
                    return $"{new BluetoothStatusConnectionCloseData(frame.Data)}";
                case CommandCode.BluetoothFrameFromRemoteNode_0x25:
                    return $"{new BluetoothFrameFromRemoteNodeData(frame.Data)}";
            }
            return frame.Data.Length > 0 ? $"Данные = {frame.Data.ToArray().ToHexString(" ")}" : "Данных нет";
        }
    }
}
