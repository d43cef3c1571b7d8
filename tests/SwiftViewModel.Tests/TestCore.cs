using Swift.Tests;
using Valnevia.Services.Space.Logic;
using Valnevia.Swift.Model.Core;

namespace SwiftViewModel.Tests;

/// <summary> The configurator's core over a new local space, as the start builds it, with its commands going to a given manager. </summary>
internal static class TestCore
{
    public static async Task<ISwiftCore> Create(PushedCommands manager = null) =>
        await Create(SwiftSpace.Create(out _), manager);

    /// <summary> The core of the local program (commands to its sandbox manager, none runs here): a core
    /// given a command manager works as a remote one and waits for the server's links on each device added. </summary>
    public static async Task<ISwiftCore> Local(params Valnevia.Data.Space.ObjectConsts[] roots)
    {
        var space = SwiftSpace.Create(out var storage);
        foreach (var root in roots)
            space.Add(null, root);
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        return await SwiftCoreFactory.CreateCore(space, storage, new Progress<Grid.ProgressStep>(), timeout.Token);
    }

    /// <summary> A C04 meter on a new TCP/IP channel of the tree. The channel's tree node lists its devices
    /// through WPF's dispatcher, so it is released before the meter is added. </summary>
    public static Valnevia.Swift.Model.Objects.Devices.ValneviaC04 AddC04(ISwiftCore core, Valnevia.Swift.ViewModel.MainViewModel main)
    {
        var channel = core.AddChannel(core.Dictionary.GetObjectByID((int)Valnevia.Data.Space.ObjectConsts.ConnectDirectTcpIp),
            Array.Empty<Valnevia.Data.Space.SimplePropertyValue>());
        main.Channels.Single(c => c.GetObject() == channel).Cleanup();
        return (Valnevia.Swift.Model.Objects.Devices.ValneviaC04)core.AddDevice(channel, "42935923010001", 21);
    }

    public static async Task<ISwiftCore> Create(Valnevia.Services.Space.AddressSpace space, PushedCommands manager = null)
    {
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        return await SwiftCoreFactory.CreateCore(space, new SpaceLogic(space), manager ?? new PushedCommands(),
            new Progress<Grid.ProgressStep>(), timeout.Token);
    }
}
