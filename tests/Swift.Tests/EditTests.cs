/*
 * Exercises the core's editing operations on a fresh local space: adding, copying and templating
 * channels and devices, raising a device's priority, and saving the space to another file. Each
 * test builds its own space through SwiftSpace and opens a core with the CoreTests helpers.
 * Reloading the space checks what reached storage, not only what the in-memory model holds.
 */
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Model.Objects.Devices;
using Xunit;

namespace Swift.Tests;

public class EditTests
{
    [Fact]
    public async Task ChannelsAndDevices_CopyTemplateAndAvailableForAdd()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await CoreTests.Open(space, storage);
        var channel = core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp),
            new[] { new SimplePropertyValue(PropertyType.IP, "10.0.0.9") });
        var device = core.AddDevice(channel, "43864723010002", 22);
        // A null parent must offer the TCP/IP channel kind. A channel must offer exactly these
        // four device kinds, sorted by ID so that the order AvailableForAdd returns does not
        // matter.
        Assert.Contains(ObjectConsts.ConnectDirectTcpIp, core.AvailableForAdd(null).Select(d => (ObjectConsts)d.ID));
        Assert.Equal(new[] { ObjectConsts.ValneviaMK01A, ObjectConsts.ValneviaC04, ObjectConsts.ValneviaC05, ObjectConsts.ValneviaC07 },
            core.AvailableForAdd(channel).Select(d => (ObjectConsts)d.ID).OrderBy(id => id));

        // The copied channel keeps the IP address but none of the devices, hence a count of 0.
        // Copying the device onto it keeps the device's kind and serial number and leaves two
        // channels in the core.
        var copy = (TcpIpChannel)core.CopyChannel(channel);
        Assert.Equal(("10.0.0.9", 0), (copy.IpAddress.Value, copy.Devices.Count()));
        var copied = core.CopyDevice(copy, device);
        Assert.Equal((ObjectConsts.ValneviaC05, "43864723010002"), ((ObjectConsts)copied.DeviceDefinition.ID, copied.SerialNumber.Value));
        Assert.Equal(2, core.Channels.Count());

        // Templates show the defaults of a kind without touching the space.
        Assert.Equal(4059, ((TcpIpChannel)core.GetTemplateChannel(ChannelType.TcpIp)).Port.Value);
        Assert.IsType<ValneviaC07>(core.GetTemplateDevice(DeviceType.ValneviaC07));
        // Reloading finds only the two real channels, so asking for templates stored nothing.
        Assert.Equal(2, (await CoreTests.Reload(space)).Channels.Count());
    }

    [Fact]
    public async Task IncreaseDevicePriority_PushesStartConfigSession()
    {
        var space = SwiftSpace.Create(out var storage);
        var local = await CoreTests.Open(space, storage);
        local.AddDevice(local.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);
        // PushedCommands records commands instead of running them, so the test can see what the
        // reloaded core pushes.
        var manager = new PushedCommands();
        var core = await CoreTests.Reload(space, manager);

        core.IncreaseDevicePriority(core.Channels.Single().Devices.Single());

        // The command arrives later, so the test polls for it first and then expects exactly one
        // pushed command, a config session start.
        Assert.True(SpinWait.SpinUntil(() => manager.Snapshot().Any(), TimeSpan.FromSeconds(10)));
        Assert.Equal(CommandType.StartConfigSession, manager.Snapshot().Single().Type);
    }

    [Fact]
    public async Task SaveAs_CopiesTheSpaceFile()
    {
        var space = SwiftSpace.Create(out var storage, out var path);
        var core = await CoreTests.Open(space, storage);
        core.AddDevice(core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);
        var copy = Path.Combine(Path.GetTempPath(), $"swift-copy-{Guid.NewGuid():N}.sqlite");

        // SaveAs runs on a worker thread under a 30-second limit, so a hang fails the test instead
        // of blocking the run.
        await Task.Run(() => core.SaveAs(path, copy)).WaitAsync(TimeSpan.FromSeconds(30));

        var saved = await CoreTests.Reload(SwiftSpace.Open(copy));
        var device = saved.Channels.Single().Devices.Single();
        Assert.Equal(("42935923010001", 21), (device.SerialNumber.Value, device.Common.DeviceAddress.Value));
    }
}
