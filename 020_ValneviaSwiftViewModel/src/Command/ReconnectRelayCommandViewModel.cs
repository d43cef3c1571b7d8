/*
 * Runs a relay reconnect through the core as a command tracked under the relay's device.
 */
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using System;

namespace Valnevia.Swift.ViewModel.Command
{
	public class ReconnectRelayCommandViewModel : CommandViewModel
	{
		public ReconnectRelayCommandViewModel(ISwiftCore core, RelayModule relay, Action<CommandViewModel> deleteCommand, bool force) : base(core, relay.Device, deleteCommand)
		{
			// The force flag is passed to the core unchanged.
			Init(core.ReconnectRelay(relay, force, StateHandler));
		}
	}
}
