/*
 * Starts setting a device's clock through the core and hands the resulting operation to the base
 * command view model.
 */
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using System;

namespace Valnevia.Swift.ViewModel.Command
{
	public class SetTimeCommandViewModel : CommandViewModel
	{
		internal SetTimeCommandViewModel(ISwiftCore core, Device device, Action<CommandViewModel> deleteCommand, DateTime? time) : base(core, device, deleteCommand)
		{
			Init(core.SetTime(device, time, StateHandler));
		}
	}
}
