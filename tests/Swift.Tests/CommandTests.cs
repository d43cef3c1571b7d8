using System.Xml;
using Valnevia.Swift.Model.Core;
using Xunit;

namespace Swift.Tests;

public class CommandTests
{
    [Fact]
    public void CommandSerializer_RequestAndAnswerRoundTrip()
    {
        var request = CommandSerializer.RestartDevice(7);

        // The device side answers in the same document, stamping each item it has done.
        var answer = new XmlDocument();
        answer.Load(new MemoryStream(request));
        Assert.Equal("7", answer.DocumentElement!.GetAttribute("ID"));
        var item = (XmlElement)answer.SelectSingleNode("/DlmsCosemCommand/SET/Item")!;
        item.SetAttribute("TimeStamp", "12/13/2026 10:00:00");
        var failed = (XmlElement)item.CloneNode(true);
        failed.SetAttribute("LN", "0.0.96.1.0.255");
        failed.SetAttribute("ErrCode", CommandSerializer.WriteProtectedError.ToString());
        failed.SetAttribute("ErrMsg", "read-only");
        item.ParentNode!.AppendChild(failed);
        var bytes = new MemoryStream();
        answer.Save(bytes);

        var results = CommandSerializer.ReadSet(bytes.ToArray()).ToArray();

        Assert.Equal("CID=1;LN=1.0.128.50.0.255;Att=2", results[0].Address.ToString());
        Assert.Equal(("1", 0), (results[0].Value, results[0].ErrorCode));
        Assert.Equal((CommandSerializer.WriteProtectedError, "read-only"), (results[1].ErrorCode, results[1].ErrorMessage));
    }
}
