/*
 * Decides whether an advertised device name belongs to the DP01 family by its fixed prefix.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth
{
    static class Utils
    {
        private const string NamePrefix = "NPO";

        public static bool IsMyDp01Device(string deviceName)
        {
            return deviceName.StartsWith(NamePrefix);
        }
    }
}
