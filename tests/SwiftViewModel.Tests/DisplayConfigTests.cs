using Valnevia.Data.Display;
using Valnevia.Data.Space;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.DisplayConfigs;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.ViewModel.Base.Devices;
using Valnevia.Swift.ViewModel.Dialogs.Indicators;
using Xunit;

namespace SwiftViewModel.Tests;

/// <summary>
/// Display configurations: the repository's edit and save, and the indicator loops of a selected
/// device. The repository dialog itself (its menu holds key shortcuts) needs WPF.
/// </summary>
public class DisplayConfigTests
{
    [Fact]
    public async Task RepositoryEditSaved_ThenChosenForDeviceLoopAndRecognised()
    {
        var core = await TestCore.Local(ObjectConsts.ConfigsDisplayRoot);

        // The repository's selection and save: the stored ids as parameters, one removed, one added.
        var parameters = core.GetAllMeasureParameters().Select(x => new ParameterDisplayConfigViewModel(x.Address, x.Name)).ToArray();
        var ids = parameters.Take(3).Select(p => p.Address.ToMeasure()).ToArray();
        var stored = core.AddConfigsDispaly(new ConfigDisplay { Name = "Stored", Ids = new[] { ids[0], ids[1] } });
        var edited = new DisplayConfigViewModel();
        DisplayConfigConverter.ToViewModel(stored.Data, edited, parameters);
        Assert.Equal(2, edited.Parameters.Count);
        edited.Parameters.RemoveAt(1);
        edited.Parameters.Add(parameters[2]);
        edited.Name = "Edited";
        stored.Data = DisplayConfigConverter.ToModel(edited);
        Assert.Equal(new[] { ids[0], ids[2] }, core.DisplayConfigs.Single().Data.Ids);
        Assert.Equal("Edited", core.DisplayConfigs.Single().Name);

        var main = new MainViewModel(core, new Queue<string>());
        try
        {
            var device = TestCore.AddC04(core, main);
            main.Select(new DeviceViewModel(device, (o, e) => { }));
            var configs = main.DeviceConfiguration.ValneviaC04.DisplayConfigs;
            DisplayConfigsConverter.ToDlmsData(stored.Data, device, out var bytes);

            // Chosen for the automatic loop: the device's loop parameter takes its DLMS form.
            configs.CompositedAutoDisplayLoop.SelectedConfig = stored.Data;
            Assert.Equal(bytes, device.DisplayConfigs.AutoDisplayLoop.Value);

            // A manual loop read from the device shows the stored configuration it matches, or an unknown one.
            device.DisplayConfigs.ManualDisplayLoop.SetValue(bytes, DateTimeOffset.Now);
            configs.CompositeManualDisplayLoop.DetectConfigDisplay();
            Assert.Same(stored.Data, configs.CompositeManualDisplayLoop.SelectedConfig);

            DisplayConfigsConverter.ToDlmsData(new ConfigDisplay { Ids = new[] { ids[1] } }, device, out var other);
            device.DisplayConfigs.ManualDisplayLoop.SetValue(other, DateTimeOffset.Now);
            configs.CompositeManualDisplayLoop.DetectConfigDisplay();
            Assert.Equal(new[] { ids[1] }, configs.CompositeManualDisplayLoop.SelectedConfig.Ids);
            Assert.Contains(configs.CompositeManualDisplayLoop.SelectedConfig, configs.CompositeManualDisplayLoop.Configs);
        }
        finally
        {
            // Stops the detection timers the value changes started (their callback needs the dispatcher).
            main.Cleanup();
        }
    }
}
