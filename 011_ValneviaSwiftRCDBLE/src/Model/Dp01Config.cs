/*
 * Holds a name and PIN pair with value equality, checks the name against a fixed pattern, and
 * builds such pairs from a meter serial number. The factory looks the serial up in the shared
 * HopeToDevice data, picks a prefix from the device type and joins it with a hyphen. The
 * extensions strip that prefix again and repeat the lookup, so HopeToDeviceSingletone.Initialize
 * must run first.
 */
using Valnevia.Swift.HopeToDevice;

namespace Valnevia.Swift.RCD.BLE.Model;

public class Dp01Config
{
    public Dp01Config(string name, uint pin)
    {
        Name = name;
        Pin = pin;
    }

    public string Name { get; }

    public uint Pin { get; }

    public override string ToString()
    {
        // Invalid pairs still format, with " INVALID" appended.
        return $"{Name} [PIN={Pin}]" + (this.IsValid() ? "" : " INVALID");
    }

    public override bool Equals(object obj)
    {
        return obj is Dp01Config config && Name == config.Name && Pin == config.Pin;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Name, Pin);
    }
}

public static class Dp01ConfigExtensions
{
    public static bool IsValid(this Dp01Config v)
    {
        // The PIN must fit in six decimal digits, 0 to 999999.
        if (v.Pin > 999999) return false;

        // Example: "C04-12345678901234" passes, with 18 chars, a hyphen at index 3 and fourteen
        // digits after it; index 2 is not checked.
        if (v.Name.Length != 18) return false;
        if (!v.Name.StartsWith("C0")) return false;
        if (v.Name[3] != '-') return false;
        if (!v.Name.Skip(4).All(c => char.IsDigit(c))) return false;

        return true;
    }

    public static string GetSerialNumber(this Dp01Config v)
    {
        return v.Name.Substring(4);
    }

    public static string GetDeviceCode(this Dp01Config v)
    {
        var sn = v.GetSerialNumber();
        if (HopeToDeviceSingletone.HopeToDevice.TryGetDeviceInfo(sn, out var info)) return info.DeviceCode;
        // An unknown serial gives an empty string rather than an exception.
        return "";
    }

    public static string GetDeviceInterfaces(this Dp01Config v)
    {
        var sn = v.GetSerialNumber();
        if (HopeToDeviceSingletone.HopeToDevice.TryGetDeviceInfo(sn, out var info)) return info.LinkChannels;
        return "";
    }
}

public static class Dp01ConfigFactory
{
    public static Dp01Config Create(string meterSerialNumber, uint pin)
    {
        // An unknown serial or an unlisted device type both throw ValidationException.
        if (!HopeToDeviceSingletone.HopeToDevice.TryGetDeviceInfo(meterSerialNumber, out var info))
            throw new ValidationException();

        var prefix = info.GetDeviceType() switch
        {
            DeviceType.DP0D => "C04",
            DeviceType.DP0E => "C05",
            DeviceType.DP0G => "C07",
            _ => throw new ValidationException()
        };

        return new Dp01Config(prefix + "-" + meterSerialNumber, pin);
    }
}
