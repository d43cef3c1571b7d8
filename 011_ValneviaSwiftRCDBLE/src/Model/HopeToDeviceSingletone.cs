using Valnevia.Swift.HopeToDevice;
using System.Diagnostics;

namespace Valnevia.Swift.RCD.BLE.Model;

/// <summary>
/// Singletone for <see cref="HopeToDeviceFactory"/>
/// Create at application start up
/// Use throughout the lifetime of the program
/// </summary>
public static class HopeToDeviceSingletone
{
    /// <summary>
    /// Must run before HopeToDevice is read, because the property stays null until then.
    /// </summary>
    public static void Initialize()
    {
        // The path is relative to the executable's folder. With no main module it becomes relative
        // to the working directory.
        var hopeToDeviceFilePath = Path.Combine(
            Path.GetDirectoryName(Process.GetCurrentProcess().MainModule?.FileName) ?? string.Empty,
            "Plugins", "DlmsCosemFiles", "HopeToDevice.xml");

        if (!File.Exists(hopeToDeviceFilePath))
            throw new FileNotFoundException(hopeToDeviceFilePath);

        HopeToDevice = new HopeToDeviceFactory(hopeToDeviceFilePath);
    }

    /// <summary>
    /// Main interface for working with HopeToDevice file
    /// Service file in xml format
    /// </summary>
    public static HopeToDeviceFactory HopeToDevice { get; private set; }
}
