using System.Xml;
using Swift.Tests;
using Valnevia.Commands;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.ViewModel.Base.Devices;
using Valnevia.Swift.ViewModel.Command;
using Xunit;
using static SwiftViewModel.Tests.PushedRequests;

namespace SwiftViewModel.Tests;

/// <summary> The commands panel on a selected C04: each of its commands reaches the device as its
/// request, and a running command shows its progress and is cancelled. The panel's firmware
/// command asks for the file in a WPF dialog: the test starts it from the file it would give. </summary>
public class CommandsPanelTests
{
    [Fact]
    public async Task TimeRelayAndFirmwareCommands_ReachTheDevice_ARunningOneShowsProgressAndIsCancelled()
    {
        var manager = new PushedCommands();
        var (core, device) = await CoreWith(manager, (local, channel) => local.AddDevice(channel, "42935923010001", 21));
        var meter = (MeterDevice)device;
        var state = new StateViewModel();
        state.Select(new[] { new DeviceViewModel(meter, (o, e) => { }) });
        var panel = new CommandsViewModel(core, state);

        panel.SynchronizeTimeCommand.Execute(null);
        var (sync, syncRequest) = Next(manager, 0);
        var correct = (XmlElement)syncRequest.SelectSingleNode("/DlmsCosemCommand/CORRECT_TIME")!;
        correct.InnerText = "0";
        Answer(sync, syncRequest);
        Until(() => panel.Commands.Single().State == CommandResult.Ready);
        Assert.Equal(("CORRECT_TIME", false), (panel.Commands[0].Name, panel.Commands[0].IsRunning));

        // Setting the time reads the clock, then writes the time given.
        panel.SetTimeCommand.Execute(new DateTime(2026, 12, 13, 10, 0, 0));
        var (clock, clockRequest) = Next(manager, 1);
        var clockItem = (XmlElement)clockRequest.SelectSingleNode("/DlmsCosemCommand/GET/Item")!;
        clockItem.SetAttribute("TimeStamp", "12/13/2026 09:00:00");
        clockItem.InnerText = Convert.ToHexString(new VELRENIA.Model.DLMS.OctetDateTime { AsDateTime = new DateTime(2026, 12, 13, 9, 0, 0) }.SerializeWithType());
        Answer(clock, clockRequest);
        var setItem = (XmlElement)Next(manager, 2).Document.SelectSingleNode("/DlmsCosemCommand/SET/Item")!;
        var set = new VELRENIA.Model.DLMS.OctetDateTime();
        set.Deserialize(VELRENIA.Model.DLMS.Utils.HexStringToByteArray(setItem.InnerText), 0);
        Assert.Equal(("0.0.1.0.0.255", new DateTime(2026, 12, 13, 10, 0, 0)), (setItem.GetAttribute("LN"), set.AsDateTime));

        panel.ReconnectRelayCommand.Execute(false);
        var reconnect = (XmlElement)Next(manager, 3).Document.SelectSingleNode("/DlmsCosemCommand/ACTION/Item")!;
        Assert.Equal((meter.PowerManagement.Relays.MasterRelay.ObjectState.Address.LogicalName.AsString, "2"),
            (reconnect.GetAttribute("LN"), reconnect.GetAttribute("Att")));

        var file = Path.GetTempFileName();
        File.WriteAllBytes(file, new byte[] { 0x0A, 0xFF });
        panel.UpdateFirmware(file, VELRENIA.Model.DLMS.Module.Meter);
        var (image, imageRequest) = Next(manager, 4);
        Assert.Equal("0A FF", imageRequest.SelectSingleNode("/DlmsCosemCommand/IMAGE")!.InnerText);

        // The device reports its progress; the user cancels the update.
        var firmware = panel.Commands.Last();
        image.SetState(40, "block 2", CommandResult.Processing);
        Until(() => firmware.Progress == 40);
        Assert.Equal(("block 2", true), (firmware.Status, firmware.IsRunning));
        Assert.Contains(panel.Commands, c => c.IsRunning && c != firmware);
        firmware.CancelCommand.Execute(null);
        Until(() => firmware.State == CommandResult.Cancelled);
        Assert.False(firmware.IsRunning);

        panel.ClearCompleted();
        Assert.DoesNotContain(firmware, panel.Commands);
        Assert.DoesNotContain(panel.Commands, c => !c.IsRunning);
    }
}
