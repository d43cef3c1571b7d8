using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03;
using Valnevia.Swift.RCD.BLE.Model.Commands;
using Valnevia.Swift.RCD.BLE.Model.Exceptions;
using Valnevia.Swift.RCD.BLE.Model.FactoryMode;
using Valnevia.Swift.RCD.BLE.Model.FactoryMode.Storage;
using Valnevia.Swift.RCD.BLE.Model.Hope;
using Valnevia.Swift.RCD.BLE.ViewModel;
using Xunit;

namespace RcdBle.Tests;

/// <summary>One test per job of the BLE RCD app, over the MB03 stand-in on a socat port pair.</summary>
[Collection("serial")]
public class RcdBleJobsTests
{
    /// <summary>
    /// No handler is attached, so progress reports from the jobs go nowhere; one instance serves
    /// every test that needs a progress sink.
    /// </summary>
    private static readonly Progress<MyProgress> NoProgress = new();

    [Fact]
    public void Discover_displays_through_the_modem_scanner()
    {
        using var rig = new ModemRig();
        var removed = new List<DeviceIdenity>();
        // Only Remove events are kept, to check that leaving the MB03 modem type drops exactly the
        // discovered display.
        rig.Enumerator.Changed += (_, e) => { if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove) removed.Add(e.Arg); };

        var device = rig.Discover();

        Assert.Equal("NPO-DP01", device.Name);
        // The rig's display address bytes run from 0x66 down to 0x11, and the reported MAC lists
        // them in reverse: 11:22:33:44:55:66.
        Assert.Equal("11:22:33:44:55:66", device.Mac);
        Assert.True(rig.Modem.IsScanning);
        // Discovery leaves the scanner running, so it is stopped here and the stop awaited before
        // the modem type changes.
        rig.Wrapper.Mb03Device.StopScanner();
        ModemRig.Wait(() => !rig.Modem.IsScanning, "scanner stop");
        // Switching to WinRt on the same port must raise Remove for the discovered display and for
        // nothing else.
        rig.Enumerator.ChangeModemType(ModemType.WinRt, rig.AppPort);
        Assert.Equal([device], removed);
    }

    [Fact]
    public async Task Read_and_write_a_display_config_through_DpConfigurerMb03()
    {
        using var rig = new ModemRig();
        var device = rig.Discover();
        var configurer = new DpConfigurer(ModemType.Mb03, rig.Wrapper);

        var read = await configurer.Read(device, NoProgress, CancellationToken.None);
        await configurer.Write(device, new Dp01Config("C05-43000024000007", 654321), NoProgress, CancellationToken.None);

        Assert.Equal(new Dp01Config("C04-" + ModemRig.MeterSerial, 1234), read);
        Assert.Equal(("C05-43000024000007", 654321u), (rig.Display.ConfigName, rig.Display.Pin));
        // While the display refuses writes, a valid config fails with the device's rejection, but
        // a config whose name carries a one-digit serial fails with ValidationException instead.
        rig.Display.RejectWrites = true;
        await Assert.ThrowsAsync<DeviceResponseException>(() => configurer.Write(device, read, NoProgress, CancellationToken.None));
        await Assert.ThrowsAsync<ValidationException>(() => configurer.Write(device, new Dp01Config("C04-1", 1), NoProgress, CancellationToken.None));
    }

    [Fact]
    public async Task Command_queue_runs_one_at_a_time_with_the_scanner_paused_and_cancels()
    {
        using var rig = new ModemRig();
        // The first argument is false here, where the factory-mode test passes true. DeviceAdded
        // is hooked before Discover so that the Device Core makes for the reported display is
        // captured.
        var core = new Core(false, new HopeDb(), rig.Enumerator, new DpConfigurer(ModemType.Mb03, rig.Wrapper), rig.Wrapper.Mb03Device, ModemType.Mb03);
        Device device = null;
        core.DeviceAdded += (_, d) => device = d;
        rig.Discover();
        var commands = new List<INigthjarCommand>();
        core.CommandRunned += (_, c) => commands.Add(c);

        core.RunReadCommand(device);
        core.RunReadCommand(device);
        core.RunReadCommand(device);
        // Indexing the list right after the three calls relies on CommandRunned being raised
        // inside each RunReadCommand call. The third command is canceled while the first two are
        // still ahead of it.
        commands[2].CancellationTokenSource.Cancel();
        // WhenAll gives the final states in queue order, and WaitAsync bounds the wait so that a
        // stuck queue fails the test instead of hanging it.
        var states = await Task.WhenAll(commands.Select(c => c.CompleteTask)).WaitAsync(TimeSpan.FromSeconds(30));

        Assert.Equal([CommandState.Success, CommandState.Success, CommandState.Canceled], states);
        // Only two reads reached the display, so the canceled command never read it.
        Assert.Equal(2, rig.Display.ReadCount);
        // The successful reads filled the Device from the display's config: the rig's meter serial
        // and PIN 1234.
        Assert.Equal(ModemRig.MeterSerial, device.SerialNumber.Value);
        Assert.Equal(1234u, device.PinCode.Value);
        Assert.Equal("С-04", device.DeviceCode.Value);
        // Scanner stopped before each open, each link closed before the next opens, scanner restarted
        // last (the canceled command, if it ends before the others start, restarts it once more first).
        ModemRig.Wait(() => rig.Modem.IsScanning, "scanner restart");
        var order = string.Join(" ", rig.Modem.ReceivedCommands.Where(c => c is 0x30 or 0x31 or 0x33 or 0x29).Select(c => c.ToString("X2")));
        Assert.Matches("^30 (30 )?31 33 29 31 33 29 30$", order);
    }

    [Fact]
    public async Task Factory_mode_write_takes_the_pin_from_Hope_and_registers_the_binding()
    {
        using var rig = new ModemRig();
        // Hope knows the rig's meter serial with Sb_id 77 and PIN 4321, so the write must replace
        // the display's PIN 1234.
        var hope = new HopeDb { Pins = { [ModemRig.MeterSerial] = (77, 4321) } };
        var core = new Core(true, hope, rig.Enumerator, new DpConfigurer(ModemType.Mb03, rig.Wrapper), rig.Wrapper.Mb03Device, ModemType.Mb03);
        Device device = null;
        core.DeviceAdded += (_, d) => device = d;
        INigthjarCommand command = null;
        core.CommandRunned += (_, c) => command = c;
        rig.Discover();
        // Both serials are entered as user values; the DP serial is what Hope records next to the
        // meter in the binding.
        device.SerialNumber.UpdateValueByUser(ModemRig.MeterSerial);
        device.DpSerialNumber.UpdateValueByUser("12345624000001");

        core.RunWriteCommand(device);

        Assert.Equal(CommandState.Success, await command.CompleteTask.WaitAsync(TimeSpan.FromSeconds(20)));
        // One write has three effects: the display gets a name built from the meter serial plus
        // Hope's PIN, Hope holds one binding with Sb_id 77, and the Device shows the new PIN.
        Assert.Equal(("C04-" + ModemRig.MeterSerial, 4321u), (rig.Display.ConfigName, rig.Display.Pin));
        Assert.Equal([(ModemRig.MeterSerial, "12345624000001", 77)], hope.Bindings);
        Assert.Equal(4321u, device.PinCode.Value);
    }

    [Fact]
    public async Task Hope_return_codes_become_errors()
    {
        // Meter "1" maps to Sb_id 5 and PIN 42. No modem is involved, since the invoker only talks
        // to HopeDb.
        var hope = new HopeDb { Pins = { ["1"] = (5, 42) } };
        var invoker = new HopeSqlStoredProcInvoker(hope);

        // The tuple comes back with the PIN first, then the Sb_id.
        Assert.Equal((42u, 5), await invoker.GetPinCodeAsync("1", NoProgress, default));
        // Meter "2" is unknown, so HopeDb sets -1 on the select procedure and the invoker turns
        // that into a HopeException with its message.
        Assert.Equal("Не найден счётчик", (await Assert.ThrowsAsync<HopeException>(() => invoker.GetPinCodeAsync("2", NoProgress, default))).Message);
        // Sb_id 6 differs from the stored 5, so the update procedure returns -3. This gives the
        // same text that -2 gives on the select procedure below, which shows that messages depend
        // on the procedure as well as the code.
        Assert.Equal("Не найден PIN", (await Assert.ThrowsAsync<HopeException>(() => invoker.RegisterBindingAsync("1", "d", 6, NoProgress, default))).Message);
        // Forced codes override HopeDb's own choice. -7 has no message of its own and falls to a
        // generic text that carries the number.
        foreach (var (code, message) in new[] { (-2, "Не найден дисплей"), (-7, "Неизвеcтная ошибка -7") })
        {
            hope.ForcedReturnCode = code;
            Assert.Equal(message, (await Assert.ThrowsAsync<HopeException>(() => invoker.RegisterBindingAsync("1", "d", 5, NoProgress, default))).Message);
        }
        // A forced nonzero code on the select procedure also suppresses its result rows.
        hope.ForcedReturnCode = -2;
        Assert.Equal("Не найден PIN", (await Assert.ThrowsAsync<HopeException>(() => invoker.GetPinCodeAsync("1", NoProgress, default))).Message);
    }

    [Fact]
    public void Factory_list_moves_records_to_success_or_error_and_keeps_them_in_LiteDB()
    {
        using var rig = new ModemRig();
        // Each run gets a fresh LiteDB file. The new LiteDbStorage instances opened on it below
        // check what was persisted, not what the list holds in memory.
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".litedb");
        var hope = new HopeDb();
        var list = new RegisterListCore(new LiteDbStorage(file), rig.Enumerator, new DpConfigurer(ModemType.Mb03, rig.Wrapper), hope);
        var states = new List<State>();
        list.ListManager.Changed += (_, r) => states.Add(r.State);
        rig.Discover();

        // 0x5566 is the last two bytes of the display's MAC. Hope has no PIN for the meter yet, so
        // processing ends in Error.
        var record = list.ListManager.AddRecord(0x5566, "12345624000001", ModemRig.MeterSerial);
        ModemRig.Wait(() => states.Contains(State.Error), "error state");
        // Once Hope has a PIN, resetting the record as read back from the file to Added runs it
        // again, this time to Success.
        hope.Pins[ModemRig.MeterSerial] = (9, 111);
        list.ListManager.ResetStateToAdded(new LiteDbStorage(file).GetRecordById(record.Id));
        ModemRig.Wait(() => states.Contains(State.Success), "success state", 20);

        // Each state once (the reset's Added event may reach this handler after processing started).
        Assert.Equal([State.Error, State.Added, State.PinCodeObtained, State.PinCodeWritten, State.Success], states.Order());
        var stored = new LiteDbStorage(file).GetRecordById(record.Id);
        // The record holds only the two MAC bytes, stored formatted as 55:66 together with Hope's
        // PIN.
        Assert.Equal(("55:66", 111u, State.Success), (stored.Mac, stored.Pin, stored.State));
        Assert.Equal(111u, rig.Display.Pin);
        // A record already in Success can't be reset.
        Assert.Throws<InvalidOperationException>(() => list.ListManager.ResetStateToAdded(stored));
        list.ListManager.DeleteRecord(record.Id);
        // Deleting the record removes it from the file as well.
        Assert.Empty(new LiteDbStorage(file).GetAll());
        File.Delete(file);
    }

    [Fact]
    public void Factory_list_does_not_process_a_record_again_when_its_display_reappears_midway()
    {
        using var rig = new ModemRig();
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".litedb");
        // Hope knows the PIN from the start, so the record should go straight through to Success.
        var hope = new HopeDb { Pins = { [ModemRig.MeterSerial] = (9, 111) } };
        var list = new RegisterListCore(new LiteDbStorage(file), rig.Enumerator, new DpConfigurer(ModemType.Mb03, rig.Wrapper), hope);
        var device = rig.Discover();
        var states = new List<State>();
        list.ListManager.Changed += (_, r) =>
        {
            states.Add(r.State);
            // Raising Added again for the same display while the record is midway must not start a
            // second run of it.
            if (r.State == State.PinCodeObtained) rig.Enumerator.Raise(DeviceChangedArgs.Added(device));
        };

        list.ListManager.AddRecord(0x5566, "12345624000001", ModemRig.MeterSerial);
        ModemRig.Wait(() => states.Contains(State.Success), "success state", 20);

        // No Added event is seen for the new record, and the three later states each come once, in
        // order.
        Assert.Equal([State.PinCodeObtained, State.PinCodeWritten, State.Success], states);
        File.Delete(file);
    }

    [Fact]
    public void Device_tree_search_and_parameter_edit_undo_validation()
    {
        ModemRig.Init();
        // With no inner scanner this enumerator is only an event source, fed through Raise; Core
        // below gets no configurer and no modem device.
        var enumerator = new Mb03Enumerator(null);
        var core = new Core(false, new HopeDb(), enumerator, null, null, ModemType.WinRt);
        var tree = new LeftTreeViewModel(core);
        var work = new WorkAreaViewModel(core, tree);
        // The two identities differ only in the last MAC byte of their ids.
        enumerator.Raise(DeviceChangedArgs.Added(new DeviceIdenity("NPO-A", "BluetoothLE#BluetoothLE00:00:00:00:00:01-aa:bb:cc:00:00:01")));
        enumerator.Raise(DeviceChangedArgs.Added(new DeviceIdenity("NPO-B", "BluetoothLE#BluetoothLE00:00:00:00:00:01-aa:bb:cc:00:00:02")));

        // The search matches the MAC part of a device id and matches names regardless of case, so
        // "npo" finds both NPO devices.
        tree.SearchString = "00:02";
        Assert.Equal(["NPO-B"], tree.FilteredDevices.Select(d => d.BaseDevice.Identity.Name));
        tree.SearchString = "npo";
        Assert.Equal(2, tree.FilteredDevices.Count);

        var vm = tree.FilteredDevices[0];
        tree.SelectedItem = vm;
        // A PIN of 42 is shown padded to six digits.
        vm.BaseDevice.Update(new Dp01Config("C04-" + ModemRig.MeterSerial, 42));
        Assert.Equal("000042", vm.PinCodeAsString.Value);
        // Seven digits are out of the PIN's range and a three-digit meter serial is invalid; these
        // edits stay marked as user values.
        vm.PinCodeAsString.Value = "1000000";
        Assert.False(vm.PinCodeAsString.IsValid);
        vm.SerialNumberOfMeter.Value = "123";
        Assert.False(vm.SerialNumberOfMeter.IsValid);
        Assert.True(vm.SerialNumberOfMeter.IsUserValue);
        // Writing with invalid fields leaves an error message.
        work.WriteCommand.Execute(null);
        Assert.NotNull(work.ErrorMessage);

        // Undo restores the values from the last device update and clears both the invalid state
        // and the user-value mark.
        work.UndoCommand.Execute(null);
        Assert.Equal((ModemRig.MeterSerial, 42u), (vm.SerialNumberOfMeter.Value, vm.PinCode.Value));
        Assert.True(vm.SerialNumberOfMeter.IsValid && vm.PinCodeAsString.IsValid && !vm.SerialNumberOfMeter.IsUserValue);
    }
}
