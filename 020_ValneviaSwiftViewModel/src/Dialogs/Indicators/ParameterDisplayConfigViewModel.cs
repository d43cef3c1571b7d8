/*
 * Pairs a parameter address with its display name. IsSelected is the only mutable member and marks
 * the rows that the add, remove and move commands act on.
 */
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.ViewModel.Dialogs.Indicators
{
    public class ParameterDisplayConfigViewModel
    {
        public ParameterDisplayConfigViewModel(ParameterAddress address, string name)
        {
            Address = address;
            Name = name;
        }

        public bool IsSelected { get; set; }

        public ParameterAddress Address { get; }

        public string Name { get; }
    }

}
