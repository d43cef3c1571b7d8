using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using System;
using System.Collections.Generic;

namespace Valnevia.Swift.ViewModel.Command
{
    public class CleanProfilesCommandViewModel : CommandViewModel
    {
        internal CleanProfilesCommandViewModel(ISwiftCore core, Device device, IEnumerable<ParameterAddress> profiles, Action<CommandViewModel> deleteCommand) : base(core, device, deleteCommand)
        {
            Init(core.CleanProfiles(device, profiles, StateHandler));
        }
    }
}
