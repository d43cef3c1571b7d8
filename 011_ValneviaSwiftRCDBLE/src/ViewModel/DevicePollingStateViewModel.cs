/*
 * Holds three bindable flags for a device's command activity: a command is pending, the last one
 * failed, and a connection is open. Only code in the same assembly can set them, and each setter
 * raises a change notification only when the value actually differs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Valnevia.Swift.RCD.BLE.Extensions;
using System.Security.Policy;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    /// <summary>
    /// View model для управления состоянием опроса/визуализации
    /// устройства.
    /// </summary>
    public class DevicePollingStateViewModel : ObservableObject
    {
        private bool _hasCommand;
        private bool _hasCommandWithError;
        private bool _hasActiveConnection;

        public bool HasCommand
        {
            get => _hasCommand;
            internal set => SetProperty(ref _hasCommand, value);
        }

        public bool HasCommandWithError
        {
            get => _hasCommandWithError;
            internal set => SetProperty(ref _hasCommandWithError, value);
        }

        public bool HasActiveConnection
        {
            get => _hasActiveConnection;
            internal set => SetProperty(ref _hasActiveConnection, value);
        }
    }
}
