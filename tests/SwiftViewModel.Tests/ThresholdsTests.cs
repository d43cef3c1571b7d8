/*
 * Checks how a C04 meter's relay schedule, event thresholds and power management thresholds reach
 * their view models and how edits flow back to the meter. Every test starts from one C04 added by
 * serial at address 21 on a core whose commands go to a PushedCommands manager. Values are put
 * straight into the meter's model objects. The view models are built over that meter and their
 * records or fields are then compared with the model, in both directions.
 */
using Swift.Tests;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.PowerManagement;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.Thresholds;
using Valnevia.Swift.ViewModel.Command;
using Valnevia.Swift.ViewModel.Dialogs.Schedule.Relay;
using Xunit;
using static SwiftViewModel.Tests.PushedRequests;

namespace SwiftViewModel.Tests;

/// <summary> The relay schedule, the event thresholds and the power management thresholds of a C04. </summary>
public class ThresholdsTests
{
    /// <summary>
    /// Builds the core and its single device. The cast throws if the serial gives any type other
    /// than ValneviaC04.
    /// </summary>
    private static async Task<(ISwiftCore Core, ValneviaC04 Meter)> C04()
    {
        var (core, device) = await CoreWith(new PushedCommands(), (local, channel) => local.AddDevice(channel, "42935923010001", 21));
        return (core, (ValneviaC04)device);
    }

    [Fact]
    public async Task RelaySchedule_ShowsTheRecordsAsReadFromTheMeter()
    {
        var (_, meter) = await C04();
        // The schedule is encoded twice, first into Swift records and then into DLMS data, so the
        // view model has to decode exactly what the meter would hold.
        var schedule = Valnevia.Data.Schedule.Relay.Schedule.Generate(10, new TimeSpan(18, 0, 0), new TimeSpan(7, 30, 0));
        meter.RelaySchedule.Data.SetValue(ScheduleConverter.ToDlmsData(ScheduleConverter.ToSwiftRecords(schedule)), DateTimeOffset.UtcNow);

        var records = new ScheduleViewModel(meter.RelaySchedule).Records;

        // The decoding is the converter's (its own tests): the rows are the meter's records.
        var read = meter.RelaySchedule.Records().Select(r => (r.Number, r.SwitchTime, r.IsEnabled)).ToArray();
        // Two empty sequences would also compare equal, so this keeps the next assertion from
        // passing with no rows.
        Assert.NotEmpty(read);
        Assert.Equal(read, records.Select(r => (r.Number, r.SwitchTime, r.IsEnabled)));
    }

    [Fact]
    public async Task EventThresholds_ShownForTheSelectedMeter_AnEditIsWrittenWithTheGroup()
    {
        var (core, meter) = await C04();
        // The window stands over a separate, empty core. The group only needs it as the root it
        // reports to.
        var window = new MainViewModel(await TestCore.Create(), new Queue<string>());
        var group = new C04ThresholdsViewModel((ValneviaC04)core.GetTemplateDevice(DeviceType.ValneviaC04), new CommandsViewModel(core), window);
        group.AddDevices(new[] { meter });

        Assert.Equal(meter.EventThresholds.Ua.Hi, group.Ua.HiThreshold);
        // The magnetic field is shown in its thousandths.
        Assert.Equal(meter.EventThresholds.MagneticFieldIntensity.Hi * 1000, group.MagneticFieldIntensity.HiThreshold, 6);

        group.Ua.HiThreshold = 264;
        // 2000 thousandths are stored on the meter as 2.0, as the next assertion checks.
        group.MagneticFieldIntensity.HiThreshold = 2000;

        Assert.Equal((264, 2.0), (meter.EventThresholds.Ua.Hi, meter.EventThresholds.MagneticFieldIntensity.Hi));
        // The group must be selected before it lists the parameters to write. Both lists are
        // sorted by text, so their order does not matter.
        group.IsSelectedGroup = true;
        Assert.Equal(new[] { meter.EventThresholds.Ua.Monitor.ThresholdsData.Address, meter.EventThresholds.MagneticFieldIntensity.Monitor.ThresholdsData.Address }
            .OrderBy(a => a.ToString()), group.GetParametersForWrite().OrderBy(a => a.ToString()));
    }

    [Fact]
    public async Task PowerManagementThresholds_EditedForEveryMeter_EnablingMonitorsTheMeasure()
    {
        var (_, meter) = await C04();
        var thresholds = new ValneviaC04ThresholdsViewModel(meter);
        var changed = new List<ThresholdViewModel>();
        // The handler is attached before the edits so that each change raised by the user is
        // collected.
        thresholds.ChangedByUser += (s, e) => changed.Add(e.Source);
        thresholds.AddDevice(meter);

        thresholds.PowerPE.HiThreshold = 7;
        thresholds.PowerPE.LoThreshold = -1;
        thresholds.PowerPE.IsEnabled = true;

        var source = meter.PowerManagement.Thresholds.PowerPE;
        // The low threshold of -1 is expected to arrive on the model as 0.0.
        Assert.Equal((7.0, 0.0), (source.Hi, source.Lo));
        Assert.True(source.IsEnabled);
        // Enabling the threshold points the monitor at the address of the measure's value.
        Assert.Equal(source.Measure.Value.Address, source.Monitor.MonitoredValue);
        // Each of the three edits raises one event whose source is the PowerPE view model.
        Assert.Equal(new[] { thresholds.PowerPE, thresholds.PowerPE, thresholds.PowerPE }, changed);
        Assert.Equal((7.0, true), (thresholds.PowerPE.HiThreshold, thresholds.PowerPE.IsEnabled));
    }
}
