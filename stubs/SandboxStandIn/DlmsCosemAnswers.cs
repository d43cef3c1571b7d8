// Part of the stand-ins for the meters behind a configurator's device (agent) object, shared by the
// sandbox stand-in and the Sunrise server stand-in (device stand-ins, not a meter's firmware): a
// configurator command's DlmsCosem request done on the values kept for one meter. Each meter starts
// from its own copy of the values that a user gives in one file, named by VALNEVIA_METER_VALUES: the
// DlmsCosem Item elements of an answer (CID, LN, Att, other attributes as an answer carries them,
// the value as the text; a buffer as its Columns/Column and Rows/Row/Cell). No file: meters start empty.
using System.Collections.Concurrent;
using System.Globalization;
using System.IO.Compression;
using System.Xml;

internal static class DlmsCosemAnswers
{
    // The meter's answer to an address it has no object for (the configurator's ObjectNotExistsError).
    private const int ObjectNotExists = 4;
    // The meter's clock (class 8 time attribute), which a time correction sets.
    private const string Clock = "CID=8;LN=0.0.1.0.0.255;Att=2";
    // The disconnect control (class 70): methods 1 (remote disconnect) and 2 (remote reconnect).
    private const string DisconnectControl = "70";
    /// <summary>The environment variable that names the file of the values the meters start from.</summary>
    public const string ValuesVariable = "VALNEVIA_METER_VALUES";
    private static readonly string[] AddressAttributes = { "CID", "LN", "Att" };

    // The items of the file, by address.
    private static Dictionary<string, XmlElement> _given = new Dictionary<string, XmlElement>();

    /// <summary>Reads the file that <see cref="ValuesVariable"/> names, if it names one (a file it cannot read stops the caller).</summary>
    public static void Load()
    {
        var path = Environment.GetEnvironmentVariable(ValuesVariable);
        if (string.IsNullOrEmpty(path))
            return;
        var document = new XmlDocument();
        document.Load(path);
        foreach (var item in document.SelectNodes("//Item")!.OfType<XmlElement>())
            _given[Address(item)] = item;
    }

    /// <summary>A meter's own copy of the values given: a buffer's columns and rows as they stand, any other value as its text.</summary>
    public static ConcurrentDictionary<string, string> Meter() => new ConcurrentDictionary<string, string>(
        _given.ToDictionary(g => g.Key, g => g.Value.SelectSingleNode("Columns") != null ? g.Value.InnerXml : g.Value.InnerText));

    private static string Address(XmlElement item) => $"CID={item.GetAttribute("CID")};LN={item.GetAttribute("LN")};Att={item.GetAttribute("Att")}";

    /// <summary>
    /// The meters' side of a configurator command: the request comes back with each item done, as
    /// the command id followed by the gzipped answer document.
    /// </summary>
    public static byte[] Answer(ConcurrentDictionary<string, string> kept, byte[] packed, long id, Action<string> log)
    {
        var document = new XmlDocument();
        using (var request = new GZipStream(new MemoryStream(packed), CompressionMode.Decompress))
            document.Load(request);
        var stamp = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
        foreach (var command in document.DocumentElement!.ChildNodes.OfType<XmlElement>())
        {
            switch (command.Name)
            {
                case "CORRECT_TIME":
                    // The clock is set to this machine's time; the answer is the shift in seconds.
                    command.InnerText = CorrectTime(kept).ToString(CultureInfo.InvariantCulture);
                    break;
                case "IMAGE":
                    // The image is taken (kept by module) and the update is done.
                    kept[$"IMAGE;Module={command.GetAttribute("Module")}"] = command.InnerText;
                    command.IsEmpty = true;
                    break;
                case not ("GET" or "SET" or "ACTION" or "SELECTIVE_GET"):
                    Refuse(command, $"{command.Name} is not supported");
                    break;
            }
            foreach (var item in command.SelectNodes("Item")!.OfType<XmlElement>())
            {
                var address = Address(item);
                if (command.Name == "SET")
                    kept[address] = item.InnerText;
                else if (command.Name == "GET" && kept.TryGetValue(address, out var value))
                {
                    item.InnerText = value;
                    GivenAttributes(item, address);
                }
                else if (command.Name == "SELECTIVE_GET" && kept.TryGetValue(address, out var buffer))
                {
                    // The buffer's columns and the rows in the range asked.
                    item.InnerXml = buffer;
                    GivenAttributes(item, address);
                    KeepRowsBetween(item, command.GetAttribute("Begin"), command.GetAttribute("End"));
                }
                else if (command.Name == "ACTION" && item.GetAttribute("CID") == DisconnectControl && item.GetAttribute("Att") is "1" or "2")
                {
                    // Output state (attribute 2) and control state (3: 0 disconnected, 1 connected).
                    var connected = item.GetAttribute("Att") == "2" ? "1" : "0";
                    kept[$"CID={DisconnectControl};LN={item.GetAttribute("LN")};Att=2"] = connected;
                    kept[$"CID={DisconnectControl};LN={item.GetAttribute("LN")};Att=3"] = connected;
                }
                else if (command.Name == "GET")
                {
                    Refuse(item, $"No object {address}");
                    continue;
                }
                // A buffer with no value kept reads back empty (columns and rows left out).
                item.SetAttribute("TimeStamp", stamp);
            }
            log($"{command.Name} id={id} items={command.SelectNodes("Item")!.Count}");
        }

        var answer = new MemoryStream();
        using (var gzip = new GZipStream(answer, CompressionMode.Compress, true))
            document.Save(gzip);
        return BitConverter.GetBytes((int)id).Concat(answer.ToArray()).ToArray();
    }

    /// <summary>
    /// Sets the clock to this machine's local time and returns how far it moved, in seconds (0 for
    /// a meter that kept no clock). The clock is the tagged COSEM date-time (octet-string of 12).
    /// </summary>
    private static int CorrectTime(ConcurrentDictionary<string, string> kept)
    {
        var now = DateTimeOffset.Now;
        var shift = 0;
        if (kept.TryGetValue(Clock, out var text))
        {
            var b = DateTimeOctets(text);
            var deviation = (short)((b[9] << 8) | b[10]);
            var offset = deviation == short.MinValue ? now.Offset : TimeSpan.FromMinutes(-deviation);
            var clock = new DateTimeOffset((b[0] << 8) | b[1], b[2], b[3], b[5], b[6], b[7], b[8] * 10, offset);
            shift = (int)Math.Round((now - clock).TotalSeconds);
        }

        var minutes = (short)-now.Offset.TotalMinutes;
        var dayOfWeek = now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek;
        var status = TimeZoneInfo.Local.IsDaylightSavingTime(now) ? 0x80 : 0;
        kept[Clock] = BitConverter.ToString(new byte[]
        {
            0x09, 12, (byte)(now.Year >> 8), (byte)now.Year, (byte)now.Month, (byte)now.Day, (byte)dayOfWeek,
            (byte)now.Hour, (byte)now.Minute, (byte)now.Second, (byte)(now.Millisecond / 10),
            (byte)(minutes >> 8), (byte)minutes, (byte)status
        }).Replace("-", " ");
        return shift;
    }

    /// <summary>The attributes of the file's item for this address, other than the address (an error, say).</summary>
    private static void GivenAttributes(XmlElement item, string address)
    {
        if (!_given.TryGetValue(address, out var given))
            return;
        foreach (var attribute in given.Attributes.OfType<XmlAttribute>().Where(a => !AddressAttributes.Contains(a.Name)))
            item.SetAttribute(attribute.Name, attribute.Value);
    }

    /// <summary>
    /// Leaves out the rows whose time (the clock column, class 8) is before <paramref name="begin"/> or
    /// after <paramref name="end"/> (the request's invariant dates; either may be missing), and numbers the rest.
    /// </summary>
    private static void KeepRowsBetween(XmlElement item, string begin, string end)
    {
        var clock = item.SelectNodes("Columns/Column")!.OfType<XmlElement>().ToList().FindIndex(c => c.GetAttribute("CID") == "8");
        if (clock < 0 || begin == "" && end == "")
            return;
        var from = begin == "" ? DateTime.MinValue : DateTime.Parse(begin, CultureInfo.InvariantCulture);
        var to = end == "" ? DateTime.MaxValue : DateTime.Parse(end, CultureInfo.InvariantCulture);
        var rows = item.SelectNodes("Rows/Row")!.OfType<XmlElement>().ToList();
        foreach (var row in rows)
        {
            var time = ClockTime(row.SelectNodes("Cell")![clock]!.InnerText);
            if (time < from || time > to)
                row.ParentNode!.RemoveChild(row);
        }
        var index = 0;
        foreach (var row in item.SelectNodes("Rows/Row")!.OfType<XmlElement>())
        {
            if (row.HasAttribute("Index"))
                row.SetAttribute("Index", index.ToString(CultureInfo.InvariantCulture));
            index++;
        }
    }

    /// <summary>A cell's time: a COSEM date-time as hex pairs (its last 12 bytes), or a date and time text.</summary>
    private static DateTime ClockTime(string text)
    {
        var hex = text.Where(c => !char.IsWhiteSpace(c)).ToArray();
        if (hex.Length >= 24 && hex.All(Uri.IsHexDigit))
        {
            var b = DateTimeOctets(text);
            return new DateTime((b[0] << 8) | b[1], b[2], b[3], b[5], b[6], b[7]);
        }
        return DateTime.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>The 12 octets of a COSEM date-time written as hex pairs (a leading type tag and length left out).</summary>
    private static byte[] DateTimeOctets(string text) => Convert.FromHexString(new string(text.Where(Uri.IsHexDigit).ToArray()))[^12..];

    private static void Refuse(XmlElement element, string message)
    {
        element.SetAttribute("ErrCode", ObjectNotExists.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("ErrMsg", message);
    }
}
