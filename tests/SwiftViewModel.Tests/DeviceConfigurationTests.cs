using System.Xml;
using Swift.Tests;
using Valnevia.Controls.Smart.ViewModel;
using Valnevia.Data.Space;
using Valnevia.Swift.Model.Objects.Devices.Interfaces;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.ViewModel.Base.Channels;
using Valnevia.Swift.ViewModel.Base.Devices;
using Valnevia.Swift.ViewModel.Command;
using Xunit;
using static SwiftViewModel.Tests.PushedRequests;

namespace SwiftViewModel.Tests;

/// <summary> The configuration area of the main window over a selected concentrator (its groups
/// have no WPF timers, unlike the meters' tariff and display groups). </summary>
public class DeviceConfigurationTests
{
    [Fact]
    public async Task ReadsAndShowsValuesAndStates_WritesAnEditedValue_RefusesOneOutOfRange()
    {
        var manager = new PushedCommands();
        var (core, mk01) = await CoreWith(manager, (local, channel) => local.AddDevice(channel, local.Dictionary.GetObjectByID((int)ObjectConsts.ValneviaMK01A),
            new[] { new SimplePropertyValue(PropertyType.SerialNumber, "50000023010001") }));
        // The window's root the groups hold; its tree would list the device through WPF's dispatcher, so it is one over
        // an empty core, and the area gets the selection and the commands panel of its own.
        var window = new MainViewModel(await TestCore.Create(), new Queue<string>());
        var state = new StateViewModel();
        var commands = new CommandsViewModel(core, state);
        var configuration = new DeviceConfigurationViewModel(core, state, commands, window.SharedCommands, window);
        state.Select(new[] { new DeviceViewModel(mk01, (o, e) => { }) });
        var rs485 = configuration.ValneviaMK01.RS485;
        Assert.True(configuration.IsVisible);

        rs485.IsSelectedGroup = true;
        configuration.ReadParameters.Execute(null);

        // The device answers each attribute; the inactivity timeout comes back with an error.
        var (read, request) = Next(manager, 0);
        var items = request.SelectNodes("/DlmsCosemCommand/GET/Item")!.Cast<XmlElement>().ToArray();
        Assert.Contains(items, i => i.GetAttribute("LN") == "0.0.22.0.1.255" && i.GetAttribute("Att") == "3");
        foreach (var item in items)
        {
            item.SetAttribute("TimeStamp", "12/13/2026 10:00:00");
            item.InnerText = item.GetAttribute("Att") == "2" ? "5" : "2";
            if (item.GetAttribute("LN") == "0.0.22.0.1.255" && item.GetAttribute("Att") == "8")
            {
                item.SetAttribute("ErrCode", "3");
                item.SetAttribute("ErrMsg", "access denied");
            }
        }
        Answer(read, request);

        Until(() => Equals(rs485.WindowSizeTransmit.Value, 2));
        Assert.Equal((5, InfoStateEnum.None), (rs485.CommSpeed.TypedValue, rs485.CommSpeed.State));
        Assert.Equal((InfoStateEnum.Error, "access denied"), (rs485.InactivityTimeOut.State, rs485.InactivityTimeOut.Message));

        // A window of 9 frames is out of the definition's range: refused, the device keeps its 2.
        rs485.WindowSizeTransmit.Value = 9;
        Assert.True(rs485.WindowSizeTransmit.HasErrors);
        Assert.Equal(InfoStateEnum.Error, rs485.WindowSizeTransmit.State);
        Assert.Equal(2, ((Valnevia.Swift.Model.Objects.TypedParameter<int>)mk01.Get(rs485.WindowSizeTransmit.GetParameterAddress())).Value);
        Assert.False(configuration.CanWriteParametersAction());

        rs485.WindowSizeTransmit.Value = "4";
        Assert.Equal(InfoStateEnum.Edited, rs485.WindowSizeTransmit.State);
        configuration.WriteParameters.Execute(null);

        // Only the edited attribute is written, with the new value.
        var set = Next(manager, 1).Document.SelectNodes("/DlmsCosemCommand/SET/Item")!.Cast<XmlElement>().ToArray();
        Assert.Equal(("0.0.22.0.1.255", "3", "4"), (set.Single().GetAttribute("LN"), set.Single().GetAttribute("Att"), set.Single().InnerText));
        Assert.Equal(2, commands.Commands.Count);
    }

    [Fact]
    public async Task Tunnel_OneSideOffIsRefusedForWriting_AValidPairClearsIt()
    {
        var (core, mk01) = await CoreWith(new PushedCommands(), (local, channel) => local.AddDevice(channel, local.Dictionary.GetObjectByID((int)ObjectConsts.ValneviaMK01A),
            new[] { new SimplePropertyValue(PropertyType.SerialNumber, "50000023010001") }));
        var window = new MainViewModel(await TestCore.Create(), new Queue<string>());
        var state = new StateViewModel();
        var configuration = new DeviceConfigurationViewModel(core, state, new CommandsViewModel(core, state), window.SharedCommands, window);
        state.Select(new[] { new DeviceViewModel(mk01, (o, e) => { }) });
        var tunnel = configuration.ValneviaMK01.Tunnel;
        tunnel.IsSelectedGroup = true;

        tunnel.ServerChannel.Value = TunnelServerChannel.RS485;
        tunnel.DeviceChannel.Value = TunnelDeviceChannel.Off;
        Assert.Equal((InfoStateEnum.Error, InfoStateEnum.Error), (tunnel.ServerChannel.State, tunnel.DeviceChannel.State));
        Assert.False(configuration.CanWriteParametersAction());

        tunnel.DeviceChannel.Value = TunnelDeviceChannel.Plc;
        Assert.Equal((InfoStateEnum.Edited, InfoStateEnum.Edited), (tunnel.ServerChannel.State, tunnel.DeviceChannel.State));
        Assert.True(configuration.CanWriteParametersAction());
    }
}
