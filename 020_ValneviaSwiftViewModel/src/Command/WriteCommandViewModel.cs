/*
 * Writes a set of parameter addresses to a device through the core and tracks the operation as a
 * command view model.
 */
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using System;
using System.Collections.Generic;

namespace Valnevia.Swift.ViewModel.Command
{
    public class WriteCommandViewModel : CommandViewModel
    {
        internal WriteCommandViewModel(ISwiftCore core, Device device, IEnumerable<ParameterAddress> parameters, Action<CommandViewModel> deleteCommand) : base(core, device, deleteCommand) {
            // The parameter sequence goes to the core without any checks here.
            Init(core.WriteParameters(device, parameters, StateHandler));
        }
    }
}
