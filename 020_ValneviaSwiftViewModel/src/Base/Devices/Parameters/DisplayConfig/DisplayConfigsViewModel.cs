/*
 * Exposes a device's two display loop settings, automatic and manual, as one parameter group. The
 * constructor wraps each model byte-array setting in a typed parameter view model and then builds
 * a composite DisplayConfigViewModel on top of each. The composites take those parameters, so they
 * must be created after them. Cleanup tears down both composites before the group's own cleanup.
 */
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.DisplayConfigs;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel.Command;


namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.DisplayConfig
{
    public class DisplayConfigsViewModel : ParametersGroupViewModel
    {
        internal DisplayConfigsViewModel(Valnevia.Swift.Model.Objects.Devices.DisplayConfigs.DisplayConfig displayConfigs, CommandsViewModel commands, MainViewModel mainvm) : base(commands, mainvm)
        {
            Name = Resources.IndicatorsList;                    
            // CreateAggregatedTypedParameter is inherited, and its result is kept in a get-only
            // property, so each parameter stays fixed for the group's lifetime.
            AutoDisplayLoop = CreateAggregatedTypedParameter(displayConfigs.AutoDisplayLoop);
            ManualDisplayLoop = CreateAggregatedTypedParameter(displayConfigs.ManualDisplayLoop);

            CompositedAutoDisplayLoop = new DisplayConfigViewModel(AutoDisplayLoop, mainvm, Resources.AutoLoop);
            CompositeManualDisplayLoop = new DisplayConfigViewModel(ManualDisplayLoop, mainvm, Resources.ManualLoop);
        }
        public AggregatedTypedParameterViewModel<byte[]> AutoDisplayLoop { get; }
        public AggregatedTypedParameterViewModel<byte[]> ManualDisplayLoop { get; }
        public DisplayConfigViewModel CompositedAutoDisplayLoop { get; set; }
        public DisplayConfigViewModel CompositeManualDisplayLoop { get; set; }

        // The composite views hold the core's subscriptions; the group's cleanup releases them.
        public override void Cleanup()
        {
            CompositedAutoDisplayLoop.Cleanup();
            CompositeManualDisplayLoop.Cleanup();
            base.Cleanup();
        }
    }
}
