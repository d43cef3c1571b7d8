using System.Text;

namespace Valnevia.Swift.Utils.Helpers;

/// <summary>
/// Hex text of bytes and numbers, as the log lines and the factory list show them.
/// </summary>
public static class HexHelper
{
    /// <summary>Eight upper-case hex digits, e.g. 0x1A2B gives "00001A2B".</summary>
    public static string ToHex(uint value) => value.ToString("X8");

    public static string ToHexString(this byte[] bytes, string separator) => ToHexString((ReadOnlySpan<byte>)bytes, separator);

    /// <summary>Upper-case byte pairs joined by the separator, e.g. "C0 01 FF".</summary>
    public static string ToHexString(this ReadOnlySpan<byte> bytes, string separator)
    {
        var text = new StringBuilder(bytes.Length * (2 + separator.Length));
        for (var i = 0; i < bytes.Length; i++)
        {
            if (i > 0) text.Append(separator);
            text.Append(bytes[i].ToString("X2"));
        }
        return text.ToString();
    }
}

public static class FilePathHelper
{
    /// <summary>The program's log folder under the user's local application data.</summary>
    public static string GetPathToLogDirectory(string productName) =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName, "Logs");
}
