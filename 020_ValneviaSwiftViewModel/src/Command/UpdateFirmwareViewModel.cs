/*
 * Sends a firmware image for the given module to a device through the core and tracks it as a
 * command view model.
 */
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using VELRENIA.Model.DLMS;
using System;

namespace Valnevia.Swift.ViewModel.Command
{
	public class UpdateFirmwareViewModel : CommandViewModel
	{
		internal UpdateFirmwareViewModel(ISwiftCore core, Device device, Action<CommandViewModel> deleteCommand, Byte[] firmware, Module module) : base(core, device, deleteCommand)
		{
			Init(core.UpdateFirmware(device, firmware, module, StateHandler));
		}
	}
}
