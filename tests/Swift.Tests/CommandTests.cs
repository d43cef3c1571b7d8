/*
 * Drives the command path between the core and a device, with the test acting as the device side.
 * The serializer builds DlmsCosemCommand XML requests and parses the answers. The core pushes
 * commands into a PushedCommands manager, and `Snapshot` exposes them for inspection. Each
 * device-core flow needs a configuration session to be completed before the real command is
 * pushed. Answers go back through each command's result data and state, then `Complete`, which
 * lets the core update parameters or end a sequence.
 */
using System.Xml;
using Grid;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Swift.Model.Core;
using Xunit;

namespace Swift.Tests;

public class CommandTests
{
    [Fact]
    public void CommandSerializer_RequestAndAnswerRoundTrip()
    {
        // The request is XML bytes whose root ID carries the given number, as the next assert
        // checks.
        var request = CommandSerializer.RestartDevice(7);

        // The device side answers in the same document, stamping each item it has done.
        var answer = new XmlDocument();
        answer.Load(new MemoryStream(request));
        Assert.Equal("7", answer.DocumentElement!.GetAttribute("ID"));
        // The answer reuses the request's SET item, so its address and value come back unchanged;
        // the clone appended below becomes a second result that carries an error.
        var item = (XmlElement)answer.SelectSingleNode("/DlmsCosemCommand/SET/Item")!;
        item.SetAttribute("TimeStamp", "12/13/2026 10:00:00");
        var failed = (XmlElement)item.CloneNode(true);
        failed.SetAttribute("LN", "0.0.96.1.0.255");
        // An item with ErrCode set is read as failed; the first item has no ErrCode, and the
        // assert below expects it to read as code 0.
        failed.SetAttribute("ErrCode", CommandSerializer.WriteProtectedError.ToString());
        failed.SetAttribute("ErrMsg", "read-only");
        item.ParentNode!.AppendChild(failed);
        var bytes = new MemoryStream();
        answer.Save(bytes);

        // Results follow item order: index 0 is the original stamped item, and index 1 is the
        // appended clone.
        var results = CommandSerializer.ReadSet(bytes.ToArray()).ToArray();

        Assert.Equal("CID=1;LN=1.0.128.50.0.255;Att=2", results[0].Address.ToString());
        Assert.Equal(("1", 0), (results[0].Value, results[0].ErrorCode));
        Assert.Equal((CommandSerializer.WriteProtectedError, "read-only"), (results[1].ErrorCode, results[1].ErrorMessage));
    }

    /// <summary> A saved space with one meter on a TCP channel, reloaded over the given command manager. </summary>
    private static async Task<ISwiftCore> CoreWithOneMeter(PushedCommands manager)
    {
        // Builds a local core over a new space, adds one TCP channel and a meter at address 21,
        // then reloads the saved space. The reload is what attaches the given manager, so commands
        // for this meter are pushed there.
        var space = SwiftSpace.Create(out var storage);
        // The 30-second token bounds only the first core's creation.
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        var local = await SwiftCoreFactory.CreateCore(space, storage, new Progress<Grid.ProgressStep>(), timeout.Token);
        local.AddDevice(local.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);
        return await CoreTests.Reload(space, manager);
    }

    /// <summary> The device side opens the configuration sessions pushed so far. </summary>
    private static void CompleteConfigSessions(PushedCommands manager)
    {
        // Every pushed session is answered Ready and then completed, which lets the core move on
        // to the command that waited for it.
        foreach (var session in manager.Snapshot().Where(c => c.Type == CommandType.StartConfigSession))
        {
            session.SetState(1, "", CommandResult.Ready);
            session.Complete();
        }
    }

    [Fact]
    public async Task ReadRequest_IsPushedAsDlmsCosemXmlAndItsAnswerUpdatesTheParameter()
    {
        var manager = new PushedCommands();
        var core = await CoreWithOneMeter(manager);
        var device = core.Channels.Single().Devices.Single();
        var address = device.Common.DeviceAddress.Address;

        var swiftCommand = core.ReadParameters(device, new[] { address }, _ => { });

        // A configuration session is opened first; the read follows when it is done.
        Assert.True(SpinWait.SpinUntil(() => manager.Snapshot().Any(), TimeSpan.FromSeconds(10)));
        // Index 0 is the first pushed command, so the session comes before any SwiftCommand.
        Assert.Equal(CommandType.StartConfigSession, manager.Snapshot()[0].Type);
        CompleteConfigSessions(manager);
        Assert.True(SpinWait.SpinUntil(() => manager.Snapshot().Any(c => c.Type == CommandType.SwiftCommand), TimeSpan.FromSeconds(10)));
        var pushed = manager.Snapshot().Single(c => c.Type == CommandType.SwiftCommand);
        var request = new XmlDocument();
        // The pushed command data holds the request compressed, so it is inflated before being
        // parsed as XML.
        request.Load(new MemoryStream(global::Thread.Utils.CompressionUtils.Gzip.Inflate(pushed.CommandData.Get<byte[]>(PropertyType.Value))));
        var item = (XmlElement)request.SelectSingleNode("/DlmsCosemCommand/GET/Item")!;
        // The GET item's CID, LN and Att attributes rebuild the same address string as the
        // requested parameter.
        Assert.Equal(address.ToString(), $"CID={item.GetAttribute("CID")};LN={item.GetAttribute("LN")};Att={item.GetAttribute("Att")}");

        // The device side answers: the value read, in the command's own id-prefixed, gzipped form.
        item.SetAttribute("TimeStamp", "12/13/2026 10:00:00");
        item.InnerText = "35";
        var answer = new MemoryStream();
        request.Save(answer);
        // The result data must start with the command's own id bytes, followed by the gzipped XML;
        // this is the "id-prefixed" form the core expects.
        pushed.ResultData.Set(PropertyType.Value, BitConverter.GetBytes(pushed.Id).Concat(global::Thread.Utils.CompressionUtils.Gzip.Deflate(answer.ToArray())).ToArray());
        // State is set before `Complete`, so the core sees Ready when completion is handled.
        pushed.SetState(1, "", CommandResult.Ready);
        pushed.Complete();

        // The parameter takes the answered value 35 asynchronously, so the check polls with a
        // 10-second limit.
        Assert.True(SpinWait.SpinUntil(() => device.Common.DeviceAddress.Value == 35, TimeSpan.FromSeconds(10)));
        Assert.Equal(CommandResult.Ready, swiftCommand.State);
    }

    [Fact]
    public async Task Sequence_StopsOnAStepThatEndsInError()
    {
        var manager = new PushedCommands();
        var core = await CoreWithOneMeter(manager);

        // Setting the time reads the clock, sets it and reads it again.
        var sequence = core.SetTime(core.Channels.Single().Devices.Single(), null, _ => { });
        Assert.True(SpinWait.SpinUntil(() => manager.Snapshot().Any(), TimeSpan.FromSeconds(10)));
        CompleteConfigSessions(manager);
        Assert.True(SpinWait.SpinUntil(() => manager.Snapshot().Any(c => c.Type == CommandType.SwiftCommand), TimeSpan.FromSeconds(10)));

        // The clock read fails as the executor records a timeout: the result is set, then the command completes.
        var read = manager.Snapshot().Single(c => c.Type == CommandType.SwiftCommand);
        // The silent state setter records the failure first, and `Complete` follows, matching the
        // executor's order.
        read.SetStateSilent(1, "timeout", CommandResult.Error);
        read.Complete();

        Assert.True(SpinWait.SpinUntil(() => sequence.State == CommandResult.Error, TimeSpan.FromSeconds(5)));
        // Only one SwiftCommand was ever pushed, so the set and second read steps never started
        // after the failed clock read.
        Assert.Single(manager.Snapshot(), c => c.Type == CommandType.SwiftCommand);
    }

    [Fact]
    public void CommandSerializer_RootErrorOfAnActionOrImageAnswerIsAFailure()
    {
        // The device side refused the whole command: the error sits on the root element.
        var answer = System.Text.Encoding.UTF8.GetBytes("<DlmsCosemCommand ID=\"7\" ErrMsg=\"no link\"><ACTION /></DlmsCosemCommand>");

        // Both readers get the same answer, whose ACTION element has no items.
        CommandSerializer.ReadAction(answer, out int actionCode, out string actionMessage);
        CommandSerializer.ReadImage(answer, out int imageCode, out string imageMessage);

        // A root-level ErrMsg alone makes both codes nonzero, and both messages come from that
        // attribute.
        Assert.NotEqual(0, actionCode);
        Assert.NotEqual(0, imageCode);
        Assert.Equal(("no link", "no link"), (actionMessage, imageMessage));
    }
}
