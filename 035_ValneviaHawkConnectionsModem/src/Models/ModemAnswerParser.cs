/*
 * Splits raw modem bytes into CRLF-framed text lines and yields each line with the offset just
 * past its closing CRLF.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace Valnevia.Hawk.Connections.Modem.Models;
internal sealed partial class ModemAnswerParser
{
    public static IEnumerable<(string value, int lastIndex)> Parse(ReadOnlyMemory<byte> buffer)
    {
        var str = Encoding.ASCII.GetString(buffer.Span);
        MatchCollection matches = AnswerLineRegex().Matches(str);
        foreach (Match match in matches)
        {
            var lineGroup = match.Groups[1];
            var line = lineGroup.Value;
            // ASCII gives one char per byte, so this offset is also a byte offset into the buffer;
            // for \r\nOK\r\n it is 2+2+2=6.
            yield return (line, lineGroup.Index + line.Length + 2);
        }
    }

    [GeneratedRegex("\r\n(.+)\r\n")]
    private static partial Regex AnswerLineRegex();
}
