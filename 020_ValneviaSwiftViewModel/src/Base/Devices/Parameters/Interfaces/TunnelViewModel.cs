/*
 * Groups a tunnel's server and device channel parameters and keeps the pair consistent. Whenever
 * either value changes, the pair is checked, and both are marked with an error when exactly one of
 * them is Off. Once the pair is consistent again, either channel that is still in Error has its
 * state recalculated.
 */
using Common.Strings.Properties;
using Valnevia.Controls.Smart.ViewModel;
using Valnevia.Swift.Model.Objects.Devices.Interfaces;
using Valnevia.Swift.ViewModel.Command;


namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Interfaces
{
    public class TunnelViewModel : ParametersGroupViewModel
    {
        internal TunnelViewModel(Tunnel tunnel, CommandsViewModel commands,
            MainViewModel mainvm)
            : base(commands, mainvm)
        {
            Name = Valnevia.Swift.Strings.Properties.Resources.TunnelGroup;
            ServerChannel = this.CreateAggregatedTypedParameter(tunnel.ServerChannel);
            DeviceChannel = this.CreateAggregatedTypedParameter(tunnel.DeviceChannel);
            LinkParameters(ServerChannel, DeviceChannel);
            ServerChannel.ValueChanged += OnConfigChanged;
            DeviceChannel.ValueChanged += OnConfigChanged;
        }

        public AggregatedTypedParameterViewModel<TunnelServerChannel> ServerChannel { get; }

        public AggregatedTypedParameterViewModel<TunnelDeviceChannel> DeviceChannel { get; }

        private void OnConfigChanged(object sender, System.EventArgs e)
        {
            // Uncertain values and values that already have errors are not checked, so the pairing
            // rule only runs on two known, valid selections.
            if (ServerChannel.IsUncertainValue || DeviceChannel.IsUncertainValue)
            {
                return;
            }

            if (ServerChannel.HasErrors || DeviceChannel.HasErrors)
            {
                return;
            }

            // For example, server Off with device set to any other channel flags both. Both Off,
            // or both not Off, passes.
            if (ServerChannel.TypedValue == TunnelServerChannel.Off && DeviceChannel.TypedValue != TunnelDeviceChannel.Off ||
                DeviceChannel.TypedValue == TunnelDeviceChannel.Off && ServerChannel.TypedValue != TunnelServerChannel.Off)
            {
                ServerChannel.SetState(Resources.IncorrectConfiguration, InfoStateEnum.Error);
                DeviceChannel.SetState(Resources.IncorrectConfiguration, InfoStateEnum.Error);
                return;
            }

            // Only channels still in Error are recalculated, so a consistent pair gets its state
            // recomputed instead of keeping the mismatch error set above.
            if (ServerChannel.State == InfoStateEnum.Error)
            {
                ServerChannel.RecalculateState();
            }
            if (DeviceChannel.State == InfoStateEnum.Error)
            {
                DeviceChannel.RecalculateState();
            }
        }
    }
}
