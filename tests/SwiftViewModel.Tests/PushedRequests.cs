using System.Xml;
using Grid;
using Swift.Tests;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using Xunit;

namespace SwiftViewModel.Tests;

/// <summary> The device side of the pushed commands: configuration sessions are opened as they come,
/// a request is read as its DlmsCosem document and answered in the command's id-prefixed, gzipped form. </summary>
internal static class PushedRequests
{
    /// <summary> A core over a new space holding a TCP/IP channel with the device <paramref name="add"/> puts in it, as
    /// the window finds it when it opens: the device is added by a local core, the core the test gets loads it
    /// (a remote core adding a concentrator itself waits for links the local storage never raises). </summary>
    public static async Task<(ISwiftCore Core, Device Device)> CoreWith(PushedCommands manager, Func<ISwiftCore, Channel, Device> add)
    {
        var space = SwiftSpace.Create(out var storage);
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        var local = await SwiftCoreFactory.CreateCore(space, storage, new Progress<Grid.ProgressStep>(), timeout.Token);
        add(local, local.AddChannel(local.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()));
        var core = await TestCore.Create(space, manager);
        return (core, core.Channels.Single().Devices.Single());
    }

    /// <summary> The <paramref name="index"/>th Swift command pushed, with its document. </summary>
    public static (IObjectCommand Command, XmlDocument Document) Next(PushedCommands manager, int index)
    {
        Assert.True(SpinWait.SpinUntil(() =>
        {
            foreach (var session in manager.Snapshot().Where(c => c.Type == CommandType.StartConfigSession && c.Result != CommandResult.Ready))
            {
                session.SetState(1, "", CommandResult.Ready);
                session.Complete();
            }
            return manager.Snapshot().Count(c => c.Type == CommandType.SwiftCommand) > index;
        }, TimeSpan.FromSeconds(10)));
        var command = manager.Snapshot().Where(c => c.Type == CommandType.SwiftCommand).ElementAt(index);
        var document = new XmlDocument();
        document.Load(new MemoryStream(global::Thread.Utils.CompressionUtils.Gzip.Inflate(command.CommandData.Get<byte[]>(PropertyType.Value))));
        return (command, document);
    }

    /// <summary> Ends the command with the document as the device changed it. </summary>
    public static void Answer(IObjectCommand command, XmlDocument document)
    {
        var answer = new MemoryStream();
        document.Save(answer);
        command.ResultData.Set(PropertyType.Value, BitConverter.GetBytes(command.Id).Concat(global::Thread.Utils.CompressionUtils.Gzip.Deflate(answer.ToArray())).ToArray());
        command.SetState(1, "", CommandResult.Ready);
        command.Complete();
    }

    public static void Until(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(10)));
}
