/*
 * Wraps one Device for the UI. It exposes the device's parameters as editable view models, tracks
 * the state of commands aimed at this device, and keeps the display name in step with a setting.
 * The constructor subscribes to the shared core and settings, so Cleanup must be called before the
 * view model is discarded. Each command the core starts for this device is followed through its
 * state changes until it succeeds, is canceled or fails. User edits of the meter serial or PIN
 * raise ParametersChanged, and in factory mode edits of both serials can move focus or request a
 * write.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Valnevia.Swift.RCD.BLE.CrutchMessages;
using Valnevia.Swift.RCD.BLE.Extensions;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Commands;
using Valnevia.Swift.RCD.BLE.Model.HopeSql;
using System;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    public class DeviceViewModel : ObservableObject
    {
        private readonly MySettings _mySettings;
        private readonly ICore _core;

        public DeviceViewModel(Device device, ICore core, MySettings mySettings)
        {
            BaseDevice = device;
            _core = core;
            // The core raises this for every command, so the handler must filter by device itself.
            _core.CommandRunned += OnCommandRunned;
            _mySettings = mySettings;
            _mySettings.ShowDeviceNamesInTreeChanged += OnSettings_ShowDeviceNamesInTreeChanged;
            // With names shown, the text is the Mac followed by the Name in square brackets;
            // otherwise it is the Mac alone.
            DeviceName = _mySettings.ShowDeviceNamesInTree ? $"{BaseDevice.Identity.Mac} [{BaseDevice.Identity.Name}]" : BaseDevice.Identity.Mac;

            SerialNumberOfMeter = new ParameterViewModel<string>(device.SerialNumber);
            // The meter serial gets two handlers, and this one is attached first, so the focus
            // check runs before ParametersChanged is raised.
            SerialNumberOfMeter.ValueChangedByUser += OnSerialNumberOfMeter_ValueChangedByUser;
            PinCode = new ParameterViewModel<uint?>(device.PinCode);
            // The text view model wraps this same PinCode instance, so PIN typed as text ends up
            // in the uint parameter.
            PinCodeAsString = new ParameterPinViewModel(PinCode);
            DeviceCode = new ParameterViewModel<string>(device.DeviceCode);
            DeviceInterfaces = new ParameterViewModel<string>(device.DeviceInterfaces);
            SerialNumberOfDp = new ParameterViewModel<string>(device.DpSerialNumber);
            SerialNumberOfDp.ValueChangedByUser += OnSerialNumberOfDp_ValueChangedByUser;

            State = new DevicePollingStateViewModel();

            SerialNumberOfMeter.ValueChangedByUser += OnValueChangedByUser;
            // Only the meter serial and the PIN raise ParametersChanged; the device code, the
            // interfaces and the DP serial do not.
            PinCode.ValueChangedByUser += OnValueChangedByUser;
        }

        /// <summary>
        /// Detaches from the shared core and settings so they stop calling into this object; the
        /// parameter event subscriptions are left in place.
        /// </summary>
        public void Cleanup()
        {
            _core.CommandRunned -= OnCommandRunned;
            _mySettings.ShowDeviceNamesInTreeChanged -= OnSettings_ShowDeviceNamesInTreeChanged;
        }

        public Device BaseDevice { get; }
        public string DeviceName { get; private set; }
        public DevicePollingStateViewModel State { get; }

        public ParameterViewModel<string> SerialNumberOfMeter { get; }

        public ParameterViewModel<uint?> PinCode { get; }
        public ParameterPinViewModel PinCodeAsString { get; }
        public ParameterViewModel<string> DeviceCode { get; }
        public ParameterViewModel<string> DeviceInterfaces { get; }
        public ParameterViewModel<string> SerialNumberOfDp { get; }

        public event EventHandler<DeviceViewModel> ParametersChanged;
        public event EventHandler<Device> NeedWriteParameters;

        /// <summary>
        /// The sender is ignored and the event argument is this view model itself.
        /// </summary>
        private void OnValueChangedByUser(object sender, EventArgs e)
            => ParametersChanged?.Invoke(this, this);



        private void OnCommandRunned(object sender, INigthjarCommand e)
        {
            // Commands are matched to the device by Identity, and commands for other devices are
            // ignored.
            if (!e.DeviceId.Equals(BaseDevice.Identity))
                return;

            // One subscription per command; it is removed again once the command reaches a final
            // state.
            e.Changed += OnCommandStateChanged;
        }

        /// <summary>
        /// Success and Canceled clear all flags, and InQueue or an opening connection mark a
        /// pending command without a connection. Polling marks an open connection. Error keeps
        /// HasCommand set with the error flag, so the error stays visible until another command for
        /// this device changes the flags. Any other state leaves the flags as they are.
        /// </summary>
        private void OnCommandStateChanged(object sender, INigthjarCommand e)
        {
            switch (e.State)
            {
                case CommandState.Success:
                case CommandState.Canceled:
                    State.HasCommand = false;
                    State.HasActiveConnection = false;
                    State.HasCommandWithError = false;
                    e.Changed -= OnCommandStateChanged;
                    break;

                case CommandState.InQueue:
                case CommandState.ProcessingOpenConnection:
                    State.HasCommand = true;
                    State.HasActiveConnection = false;
                    State.HasCommandWithError = false;
                    break;

                case CommandState.Polling:
                    State.HasCommand = true;
                    State.HasActiveConnection = true;
                    State.HasCommandWithError = false;
                    break;

                case CommandState.Error:
                    State.HasCommand = true;
                    State.HasActiveConnection = false;
                    State.HasCommandWithError = true;
                    e.Changed -= OnCommandStateChanged;
                    break;
            }
        }

        private void OnSettings_ShowDeviceNamesInTreeChanged(object sender, bool e)
        {
            DeviceName = _mySettings.ShowDeviceNamesInTree ? $"{BaseDevice.Identity.Mac} [{BaseDevice.Identity.Name}]" : BaseDevice.Identity.Mac;
            // DeviceName has a plain private setter, so the change notification has to be raised
            // by hand.
            OnPropertyChanged(nameof(DeviceName));
        }

        private void OnSerialNumberOfMeter_ValueChangedByUser(object sender, EventArgs e)
        {
            //submit for factory mode optimization
            if (HopeMode.IsFactoryMode && SerialNumberOfMeter.IsUserValue && SerialNumberOfMeter.IsValid)
                StrongReferenceMessenger.Default.Send(SetCursorToDpSerialAddressTextBoxMessage.Instance);
        }

        private void OnSerialNumberOfDp_ValueChangedByUser(object sender, EventArgs e)
        {
            //submit for factory mode optimization
            if (HopeMode.IsFactoryMode && SerialNumberOfMeter.IsUserValue && SerialNumberOfMeter.IsValid //SN OMD должен быть заполнен перед тем как писать SN DP
                    && SerialNumberOfDp.IsUserValue && SerialNumberOfDp.IsValid)
            {
                // The meter serial must already be user-entered and valid. Only then is a listener
                // asked to write the parameters of this device.
                NeedWriteParameters?.Invoke(this, BaseDevice);
            }
        }
    }
}
