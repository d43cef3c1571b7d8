// Part of the stand-ins for the meters behind a configurator's device (agent) object, shared by the
// sandbox stand-in and the Sunrise server stand-in: a configurator command's DlmsCosem request done
// on the values kept for one meter.
using System.Collections.Concurrent;
using System.Globalization;
using System.IO.Compression;
using System.Xml;

internal static class DlmsCosemAnswers
{
    // The meter's answer to an address it has no object for (the configurator's ObjectNotExistsError).
    private const int ObjectNotExists = 4;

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
            // Firmware images, time correction and profile reads are not kept by these meters.
            if (command.Name is not ("GET" or "SET" or "ACTION"))
                Refuse(command, $"{command.Name} is not supported");
            foreach (var item in command.SelectNodes("Item")!.OfType<XmlElement>())
            {
                var address = $"CID={item.GetAttribute("CID")};LN={item.GetAttribute("LN")};Att={item.GetAttribute("Att")}";
                if (command.Name == "SET")
                    kept[address] = item.InnerText;
                else if (command.Name == "GET" && kept.TryGetValue(address, out var value))
                    item.InnerText = value;
                else if (command.Name != "ACTION")
                {
                    Refuse(item, $"No object {address}");
                    continue;
                }
                item.SetAttribute("TimeStamp", stamp);
            }
            log($"{command.Name} id={id} items={command.SelectNodes("Item")!.Count}");
        }

        var answer = new MemoryStream();
        using (var gzip = new GZipStream(answer, CompressionMode.Compress, true))
            document.Save(gzip);
        return BitConverter.GetBytes((int)id).Concat(answer.ToArray()).ToArray();
    }

    private static void Refuse(XmlElement element, string message)
    {
        element.SetAttribute("ErrCode", ObjectNotExists.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("ErrMsg", message);
    }
}
