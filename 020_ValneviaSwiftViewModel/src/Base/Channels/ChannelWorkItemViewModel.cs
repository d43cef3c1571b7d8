using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Valnevia.Swift.ViewModel.Base.Property;

namespace Valnevia.Swift.ViewModel.Base.Channels
{
    /// <summary>
    /// Work area of a selected channel: its groups of settings.
    /// </summary>
    public class ChannelWorkItemViewModel : ViewModelBase
    {
        public ObservableCollection<PropertyGroupViewModel> GroupsProperty { get; } = new ObservableCollection<PropertyGroupViewModel>();
    }
}
