/*
 * Follows the tree's selection and offers read, write and undo for the selected device. Changing
 * the selection moves the NeedWriteParameters subscription from the old device view model to the
 * new one, so only the selected device can start a write by itself. The Write button and that
 * event both go through OnNeedWriteParameters, which turns a ValidationException into
 * ErrorMessage. Read goes straight to ICore.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Valnevia.Swift.RCD.BLE.CrutchMessages;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.HopeSql;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    /// <summary>
    /// The parameters of the device selected in the tree, with read, write and undo. In factory
    /// mode a valid meter and display serial entered by the user start the write by themselves.
    /// </summary>
    public class WorkAreaViewModel : ObservableObject
    {
        private readonly ICore _core;
        private DeviceViewModel _selectedDevice;
        private string _errorMessage;

        public WorkAreaViewModel(ICore core, LeftTreeViewModel tree)
        {
            _core = core;
            tree.SelectionChanged += (_, device) => SelectedDevice = device;
            ReadCommand = new RelayCommand(Read, () => SelectedDevice != null);
            WriteCommand = new RelayCommand(Write, () => SelectedDevice != null);
            UndoCommand = new RelayCommand(Undo, () => SelectedDevice != null);
        }

        public DeviceViewModel SelectedDevice
        {
            get => _selectedDevice;
            private set
            {
                // Unsubscribing from the old device first stops it from starting writes once it is
                // no longer selected.
                if (_selectedDevice != null) _selectedDevice.NeedWriteParameters -= OnNeedWriteParameters;
                SetProperty(ref _selectedDevice, value);
                if (_selectedDevice != null) _selectedDevice.NeedWriteParameters += OnNeedWriteParameters;
                // The error is cleared on every selection change, including a change to no
                // selection.
                ErrorMessage = null;
                // All three commands can run only while a device is selected, so each is
                // re-queried here.
                ReadCommand.NotifyCanExecuteChanged();
                WriteCommand.NotifyCanExecuteChanged();
                UndoCommand.NotifyCanExecuteChanged();
                // In factory mode, focus moves to the meter serial box so the operator can type at
                // once.
                if (_selectedDevice != null && HopeMode.IsFactoryMode)
                    StrongReferenceMessenger.Default.Send(SetCursorToMeterSerialAdrresTextBoxMessage.Instance);
            }
        }

        /// <summary>Why the last write was refused, or null.</summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            private set => SetProperty(ref _errorMessage, value);
        }

        public RelayCommand ReadCommand { get; }
        public RelayCommand WriteCommand { get; }
        public RelayCommand UndoCommand { get; }

        private void Read() => _core.RunReadCommand(SelectedDevice.BaseDevice);

        private void Write() => OnNeedWriteParameters(this, SelectedDevice.BaseDevice);

        /// <summary>
        /// Only ValidationException is caught; any other exception goes back to the button or to
        /// whoever raised the event.
        /// </summary>
        private void OnNeedWriteParameters(object sender, Device device)
        {
            try
            {
                ErrorMessage = null;
                _core.RunWriteCommand(device);
            }
            catch (ValidationException ex)
            {
                // An empty exception message is replaced by a generic text, so the user always
                // sees a reason.
                ErrorMessage = string.IsNullOrEmpty(ex.Message) ? "Параметры не валидны" : ex.Message;
            }
        }

        /// <summary>
        /// Each of the three parameters reverts through its own UndoChange; nothing is written to
        /// the device.
        /// </summary>
        private void Undo()
        {
            SelectedDevice.SerialNumberOfMeter.UndoChange();
            SelectedDevice.PinCode.UndoChange();
            SelectedDevice.SerialNumberOfDp.UndoChange();
        }
    }
}
