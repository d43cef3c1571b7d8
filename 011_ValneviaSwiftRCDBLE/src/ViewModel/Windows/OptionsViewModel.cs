/*
 * Each property passes straight through to the MySettings singleton and keeps no value here, so
 * the options window always shows and edits the stored settings.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Valnevia.Swift.RCD.BLE.Model;

namespace Valnevia.Swift.RCD.BLE.ViewModel.Windows
{
    /// <summary>
    /// The Hope database connection, the factory list file and the link timeouts; each change is
    /// saved at once through MySettings.
    /// </summary>
    public class OptionsViewModel : ObservableObject
    {
        public string HopeSqlConnectionString
        {
            get => MySettings.Instance.HopeSqlConnectionString;
            set => MySettings.Instance.HopeSqlConnectionString = value;
        }

        public string PathToDbFile
        {
            get => MySettings.Instance.PathToDbFile;
            set => MySettings.Instance.PathToDbFile = value;
        }

        /// <summary>
        /// The WinRT and MB03 links each have their own response timeout; both default to ten
        /// seconds in the settings.
        /// </summary>
        public TimeSpan WaitDeviceResponseTimeoutForWinRT
        {
            get => MySettings.Instance.WaitDeviceResponseTimeoutForWinRT;
            set => MySettings.Instance.WaitDeviceResponseTimeoutForWinRT = value;
        }

        public TimeSpan WaitDeviceResponseTimeoutForMb03
        {
            get => MySettings.Instance.WaitDeviceResponseTimeoutForMb03;
            set => MySettings.Instance.WaitDeviceResponseTimeoutForMb03 = value;
        }

        /// <summary>
        /// Defaults to thirty seconds in the settings.
        /// </summary>
        public TimeSpan KeepDeviceTimeout
        {
            get => MySettings.Instance.KeepDeviceTimeout;
            set => MySettings.Instance.KeepDeviceTimeout = value;
        }

        /// <summary>
        /// Defaults to true in the settings.
        /// </summary>
        public bool UseOSCacheOfBleDevices
        {
            get => MySettings.Instance.UseOSCacheOfBleDevices;
            set => MySettings.Instance.UseOSCacheOfBleDevices = value;
        }
    }
}
