/*
 * Shared prebuilt request frames with empty payloads. Because SiLabFrame caches its serialized
 * bytes, each instance is serialized only once. VersionGet and Nop are marked
 * WirelessProtocol.None, and the scanner commands are marked BLE.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol
{
    public static class Frames
    {
        public static SiLabFrame BleScannerStart { get; } = new(CommandCode.BleScanerStart_0x30, [], WirelessProtocol.BLE);
        public static SiLabFrame BleScannerStop { get; } = new(CommandCode.BleScanerStop_0x31, [], WirelessProtocol.BLE);

        /// <summary>
        /// API SDK.
        /// Возвращает текущую версию сборки firmware.
        /// </summary>
        public static SiLabFrame VersionGet { get; } = new(CommandCode.VerisonGet_0x03, [], WirelessProtocol.None);
        public static SiLabFrame Nop { get; } = new(CommandCode.Nop_0x02, [], WirelessProtocol.None);
    }
}
