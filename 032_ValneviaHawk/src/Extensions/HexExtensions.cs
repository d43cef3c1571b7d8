/*
 * Formats bytes as upper-case two-digit hex for logs, one space between bytes, a new indented line
 * every bytesPerLine bytes. The other overloads just forward to the ReadOnlySpan version.
 */
using System.Text;

namespace Valnevia.Hawk.Extensions;

/// <summary>
/// Шестнадцатеричное представление байтов для журналов: байты через пробел,
/// по <c>bytesPerLine</c> в строке (0 - одной строкой), каждая строка с отступом <c>indent</c> пробелов.
/// </summary>
public static class HexExtensions
{
    public static string ToHex(this ReadOnlySpan<byte> data, int bytesPerLine = 0, int indent = 0)
    {
        var sb = new StringBuilder(data.Length * 3 + indent);
        for (int i = 0; i < data.Length; i++)
        {
            // E.g. bytes 01 AB FF with bytesPerLine 2 and indent 2 give "  01 AB", a newline, then
            // "  FF". An empty span gives an empty string.
            bool lineStart = bytesPerLine > 0 ? i % bytesPerLine == 0 : i == 0;
            if (lineStart)
            {
                // The newline goes before each line but the first, so there is none at the end.
                if (i != 0) sb.Append(Environment.NewLine);
                sb.Append(' ', indent);
            }
            else
            {
                sb.Append(' ');
            }
            sb.Append(data[i].ToString("X2"));
        }
        return sb.ToString();
    }

    public static string ToHex(this Span<byte> data, int bytesPerLine = 0, int indent = 0)
        => ToHex((ReadOnlySpan<byte>)data, bytesPerLine, indent);

    public static string ToHex(this ReadOnlyMemory<byte> data, int bytesPerLine = 0, int indent = 0)
        => ToHex(data.Span, bytesPerLine, indent);

    public static string ToHex(this Memory<byte> data, int bytesPerLine = 0, int indent = 0)
        => ToHex((ReadOnlySpan<byte>)data.Span, bytesPerLine, indent);
}
