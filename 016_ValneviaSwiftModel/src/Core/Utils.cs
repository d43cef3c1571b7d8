using System;
using System.IO;
using Valnevia.Swift.HopeToDevice;

namespace Valnevia.Swift.Model
{
    /// <summary>
    /// Paths and small rules of the configurator model.
    /// </summary>
    public static class Utils
    {
        /// <summary>First address of a logical device in the HDLC address range.</summary>
        public const int FirstDeviceAddress = 16;

        /// <summary>Folder of the model's assembly.</summary>
        public static string GetAssemblyFolder() =>
            Path.GetDirectoryName(typeof(Utils).Assembly.Location) ?? AppContext.BaseDirectory;

        /// <summary>Folder of the subscriber lists: "Subscribers" in the user's application data.</summary>
        public static string GetSubscribersFolder() =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Valnevia", "Swift", "Subscribers");

        /// <summary>
        /// Default device address of a meter: its running number (the last four digits of the serial
        /// number) after the reserved addresses; a serial number without one gives the first address.
        /// </summary>
        public static int GetDefaultAddressFromSerialNumber(string serialNumber) =>
            SerialNumberUtils.TryGetThroughNumber(serialNumber, out var number) ? FirstDeviceAddress + number : FirstDeviceAddress;
    }
}
