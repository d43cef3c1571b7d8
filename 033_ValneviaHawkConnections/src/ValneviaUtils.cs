/*
 * Checks a name for an 18-character form that starts with "C0", has '-' at index 3 and only digits
 * after it, and returns those 14 digits as the serial number.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valnevia.Hawk.Connections;

public static class ValneviaUtils
{
    public static bool IsLorlaVexName(string name, [MaybeNullWhen(false)] out string serialNumber)
    {
        var res = name.Length == 18 &&
                  name.StartsWith("C0") &&
                  name[3] == '-' &&
                  name.Skip(4).All(char.IsDigit);

        serialNumber = res ? name[4..] : null;

        return res;
    }
}
