/*
 * Backs the classic view's menu. Its two tree options read and write MySettings directly and keep
 * no state of their own. Clearing the tree starts LeftTreeViewModel.ClearList without awaiting it,
 * and the two option commands open their windows through Actions.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Valnevia.Swift.RCD.BLE.Extensions;
using Valnevia.Swift.RCD.BLE.Model;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    /// <summary>
    /// The menu of the classic view: the tree's display options, clearing the tree and the option
    /// windows.
    /// </summary>
    public class TopMenuViewModel : ObservableObject
    {
        private readonly LeftTreeViewModel _tree;

        public TopMenuViewModel(LeftTreeViewModel tree)
        {
            _tree = tree;
            // ClearList's task is dropped, so the command returns before the tree is cleared.
            ClearListCommand = new RelayCommand(() => _tree.ClearList().FireAndForget());
            ShowOptionsCommand = new RelayCommand(Actions.ShowConnectionStringOptionsWindow);
            ShowChannelOptionsCommand = new RelayCommand(Actions.ShowChannelOptions);
        }

        public bool ShowDeviceNamesInTree
        {
            // Reads and writes MySettings.ShowDeviceNamesInTree on every access; this view model
            // raises no change notification for it.
            get => MySettings.Instance.ShowDeviceNamesInTree;
            set => MySettings.Instance.ShowDeviceNamesInTree = value;
        }

        public bool ShowAllDevicesInTree
        {
            get => MySettings.Instance.ShowAllDevicesInTree;
            set => MySettings.Instance.ShowAllDevicesInTree = value;
        }

        public RelayCommand ClearListCommand { get; }
        public RelayCommand ShowOptionsCommand { get; }
        public RelayCommand ShowChannelOptionsCommand { get; }
    }
}
