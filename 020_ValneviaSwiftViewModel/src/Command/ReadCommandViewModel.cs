using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using System;
using System.Collections.Generic;

namespace Valnevia.Swift.ViewModel.Command
{
    public class ReadCommandViewModel : CommandViewModel
    {
        internal ReadCommandViewModel(ISwiftCore core, Device device, IEnumerable<ParameterAddress> parameters, Action<CommandViewModel> deleteCommand) : base(core, device, deleteCommand)
        {
            Init(core.ReadParameters(device, parameters, StateHandler));
        }
    }
}
