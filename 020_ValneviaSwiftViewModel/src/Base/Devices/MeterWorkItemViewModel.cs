/*
 * Adds the tariff, threshold and display configuration groups to a meter model's configuration.
 * Tariffs and display configs are built from the template meter's own objects, while the
 * thresholds view is supplied by the caller.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.DisplayConfig;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.Tariffs;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.Thresholds;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices
{
    /// <summary>
    /// Configuration of a meter model: tariffs, thresholds and display configurations.
    /// </summary>
    public abstract class MeterWorkItemViewModel : DeviceWorkItemViewModel
    {
        protected MeterWorkItemViewModel(MeterDevice template, ThresholdsViewModelBase thresholds, CommandsViewModel commands, SharedCommands sharedCommands, MainViewModel mainvm)
            : base(template, commands, sharedCommands, mainvm)
        {
            Tariffs = new TariffsViewModel(template.Tariffs, commands, mainvm);
            Thresholds = thresholds;
            DisplayConfigs = new DisplayConfigsViewModel(template.DisplayConfigs, commands, mainvm);
            // Registers the three groups, in this order, with the base class, which also builds
            // the search over their names; all three properties must be set before this call.
            AddGroups(Tariffs, Thresholds, DisplayConfigs);
        }

        public TariffsViewModel Tariffs { get; }

        public ThresholdsViewModelBase Thresholds { get; }

        public DisplayConfigsViewModel DisplayConfigs { get; }
    }
}
