/*
 * Looks a serial up in the HopeToDevice catalogue and prints its device name, type and validity,
 * plus the date SerialNumberUtils derives from it when it is found.
 */
using Valnevia.Swift.HopeToDevice;

namespace Example;

// hope <serial>: looks the serial up in the HopeToDevice.xml copied beside the app.
public static class HopeCommand
{
    public static int Run(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: hope <14-digit serial>");
            return 1;
        }
        var serial = args[0];
        var factory = new HopeToDeviceFactory(Path.Combine(AppContext.BaseDirectory, "Plugins", "DlmsCosemFiles", "HopeToDevice.xml"));
        var found = factory.TryGetDeviceInfo(serial, out var info);
        Console.WriteLine($"serial: {serial}");
        Console.WriteLine($"device: {(found ? info.DeviceName : "(not in the catalogue)")}");
        // info is read with ?. so a serial missing from the catalogue prints type code 0.
        Console.WriteLine($"type: {(found ? factory.GetDeviceType(serial).GetShortName() : "none")} ({info?.DeviceType ?? 0})");
        // Validity is checked even for serials not in the catalogue, and the exit code is 0 either
        // way.
        Console.WriteLine($"valid: {factory.IsSerialNumberValid(serial)}");
        if (found)
            Console.WriteLine($"made: {SerialNumberUtils.SerialNumberToDate(serial)}");
        return 0;
    }
}
