using Valnevia.Data.Space;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.ViewModel.Base.Channels;
using Valnevia.Swift.ViewModel.Base.Devices;
using Xunit;

namespace SwiftViewModel.Tests;

/// <summary> The tree of the main window over the core. A device entering or leaving a channel's
/// list goes through WPF's dispatcher (ChannelViewModel), which can't load here: those steps are
/// followed up to that call and checked in the model. </summary>
public class TreeTests
{
    /// <summary> The main window's view model without its device configuration area: that area's
    /// tariff and display timers call WPF's dispatcher (its own tests cover it). </summary>
    internal static MainViewModel Main(ISwiftCore core)
    {
        var main = new MainViewModel(core, new Queue<string>());
        main.DeviceConfiguration.Cleanup();
        return main;
    }

    /// <summary> The call that WPF would run: it fails loading WPF's WindowsBase (its Dispatcher). </summary>
    private static void UpToDispatcher(Action action)
    {
        var error = Record.Exception(action);
        while (error is System.Reflection.TargetInvocationException)
            error = error.InnerException;
        Assert.Contains("WindowsBase", Assert.IsType<FileNotFoundException>(error).Message);
    }

    [Fact]
    public async Task AddsTcpIpAndSerialChannels_ListedFromTheCore()
    {
        var core = await TestCore.Local();
        var main = Main(core);

        main.AddTcpIpChannelCommand.Execute(null);
        main.AddSerialChannelCommand.Execute(null);

        Assert.Equal(new[] { "(TCP)", "(COM)" }, main.Channels.Select(c => c.NamePostfix));
        Assert.Equal(new[] { "(TCP)", "(COM)" }, Main(core).Channels.Select(c => c.NamePostfix));
        main.Select(main.Channels[0]);
        Assert.Equal(4059, Assert.IsType<TcpIpChannelViewModel>(main.ChannelConfiguration).CommonProperty.Port.Value);
        main.Select(main.Channels[1]);
        Assert.IsType<SerialChannelViewModel>(main.ChannelConfiguration);
    }

    [Fact]
    public async Task AddsDeviceBySerial_UnknownSerialShowsError_CopiesAndRemoves()
    {
        var core = await TestCore.Local();
        var main = Main(core);
        var channel = main.AddChannel(ChannelType.TcpIp);
        main.Select(main.Channels.Single());

        main.NewDeviceSerialNumber = "99999923010001";
        main.AddDeviceCommand.Execute(null);
        Assert.Contains("99999923010001", main.AddDeviceError);
        Assert.Empty(channel.Devices);

        main.NewDeviceSerialNumber = " 42935923010001 ";
        main.NewDeviceAddress = 21;
        UpToDispatcher(() => main.AddDeviceCommand.Execute(null));
        Assert.Null(main.AddDeviceError);
        // The type comes from the serial, the address is the one entered.
        var c04 = Assert.IsType<ValneviaC04>(channel.Devices.Single());
        Assert.Equal(("42935923010001", 21), (c04.SerialNumber.Value, c04.Address.Value));

        UpToDispatcher(() => core.AddDevice(channel, core.Dictionary.GetObjectByID((int)ObjectConsts.ValneviaMK01A),
            new[] { new SimplePropertyValue(PropertyType.SerialNumber, "50000023010001") }));
        var mk01 = channel.Devices.OfType<ValneviaMk01>().Single();
        main.Select(new DeviceViewModel(mk01, (o, e) => { }));
        UpToDispatcher(() => main.CopyCommand.Execute(null));
        Assert.Equal(2, channel.Devices.OfType<ValneviaMk01>().Count());

        UpToDispatcher(() => main.RemoveCommand.Execute(null));
        Assert.DoesNotContain(mk01, channel.Devices);
        Assert.Equal(2, channel.Devices.Count());
        Assert.Empty(main.State.SelectedItems);
    }

    [Fact]
    public async Task SearchesDevicesBySerialOrName()
    {
        var core = await TestCore.Local();
        var main = Main(core);
        var channel = main.AddChannel(ChannelType.TcpIp);
        UpToDispatcher(() => core.AddDevice(channel, "42935923010001", 21));
        UpToDispatcher(() => core.AddDevice(channel, "43864723010002", 22));
        var c04 = new DeviceViewModel(channel.Devices.First(), (o, e) => { });
        var c05 = new DeviceViewModel(channel.Devices.Last(), (o, e) => { });
        c05.Name = "Office";
        main.InitSearch(new[] { c04, c05 });

        main.SearchText = "#4293";
        Assert.Equal((true, false), (c04.IsVisible, c05.IsVisible));

        main.SearchText = "#off";
        Assert.Equal((false, true), (c04.IsVisible, c05.IsVisible));
        main.SaveSearchCommand.Execute(null);
        Assert.Equal(new[] { "#off" }, main.SearchHistory);

        main.SearchText = "";
        Assert.Equal((true, true), (c04.IsVisible, c05.IsVisible));
    }
}
