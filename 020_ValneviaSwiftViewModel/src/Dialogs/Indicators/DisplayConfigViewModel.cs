/*
 * Holds a display configuration's name and its ordered parameters. GetAddresses copies their
 * addresses into a new list and throws if Parameters is still null.
 */
using Valnevia.Swift.Model.DLMS;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Valnevia.Swift.ViewModel.Dialogs.Indicators
{
    public class DisplayConfigViewModel
    {
        public ObservableCollection<ParameterDisplayConfigViewModel> Parameters { get; set; }

        public string Name { get; set; }

        public IEnumerable<ParameterAddress> GetAddresses()
        {
            return Parameters.Select(x => x.Address).ToList();
        }
    }
}
