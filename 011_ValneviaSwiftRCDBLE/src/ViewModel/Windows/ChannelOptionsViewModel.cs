using CommunityToolkit.Mvvm.ComponentModel;
using Valnevia.Swift.RCD.BLE.Model;

namespace Valnevia.Swift.RCD.BLE.ViewModel.Windows
{
    /// <summary>
    /// Options of the MB03 radio channel; each change is saved at once through MySettings.
    /// </summary>
    public class ChannelOptionsViewModel : ObservableObject
    {
        public bool Mb03SwitchOffScanerWhenConnection
        {
            get => MySettings.Instance.Mb03SwitchOffScanerWhenConnection;
            set => MySettings.Instance.Mb03SwitchOffScanerWhenConnection = value;
        }
    }
}
