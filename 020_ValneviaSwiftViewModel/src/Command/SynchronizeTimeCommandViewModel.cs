/*
 * Starts time synchronization for one device through the core, passing StateHandler and giving the
 * result to the base Init.
 */
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using System;

namespace Valnevia.Swift.ViewModel.Command
{
	public class SynchronizeTimeCommandViewModel : CommandViewModel
	{
		internal SynchronizeTimeCommandViewModel(ISwiftCore core, Device device, Action<CommandViewModel> deleteCommand) : base(core, device, deleteCommand)
		{
			Init(core.SynchronizeTime(device, StateHandler));
		}
	}
}
