/*
 * View model for a dialog that picks a counter and display address from a typed serial number.
 * Setting ViewAddress checks whether the text is a serial number and, if so, looks up the device
 * to set CounterType, and setting CounterType to ctS05 in turn forces DisplayType to dtGeneral.
 * The two network address properties rebuild their results from the current ViewAddress,
 * DisplayType and CounterType on every read. The set-address command is enabled by CanSetAddress
 * and, when run, marks DeviceSelected and closes the view, so callers read the selection after the
 * dialog closes.
 */
using CommunityToolkit.Mvvm.Input;
using Valnevia.Swift.HopeToDevice;
using RCD.Model;
using RCD.ViewModel;
using System.Collections.Generic;
using System.Windows.Input;
using VELRENIA.RCD.Model;
using VELRENIA.RCD.Model.NetworkAddressConvertion;

namespace VELRENIA.RCD.ViewModel
{
    public class DisplayAddressViewModel : ClosedViewModel
    {
        /// <summary>
        /// Types offered to the view for selection; Unknown is included even though CanSetAddress
        /// rejects it.
        /// </summary>
        private readonly IEnumerable<CounterType> _acceptedCounterTypes = new[]
        { CounterType.Unknown, CounterType.ctS04, CounterType.ctS05, CounterType.ctS07 };

        /// <summary>
        /// Fixed for the dialog's lifetime; together with IsUserWantIntegration it decides whether
        /// the DP-01 serial number is checked.
        /// </summary>
        public DisplayAddressViewModel(bool isHopeIntergrationEnabled)
        {
            IsHopeIntegrationEnabled = isHopeIntergrationEnabled;
        }

        public void SetCounterAddress(
            uint rawNetworkAddress, AlgorithmVersion versionOfNetworkAddress)
        {
            // The order matters: assigning ViewAddress may already set CounterType from the device
            // lookup, then the builder's values overwrite both; because CounterType is assigned
            // last, a ctS05 result resets DisplayType to dtGeneral whatever the builder reported.
            var builder = new NetworkAddressBuilder(versionOfNetworkAddress, rawNetworkAddress);
            ViewAddress = builder.GetSerialNumber();
            DisplayType = builder.DisplayType;
            CounterType = builder.CounterType;
        }

        public bool IsHopeIntegrationEnabled { get; }

        public bool IsUserWantIntegration
        {
            get { return _isUserWantIntegration; }
            set
            {
                if (_isUserWantIntegration == value)
                    return;

                _isUserWantIntegration = value;
                OnPropertyChanged(nameof(IsUserWantIntegration));
            }
        }
        public string Dp01SerialNumber
        {
            get => _dp01SerialNumber;
            set
            {
                if (value == _dp01SerialNumber)
                    return;

                _dp01SerialNumber = value;
                OnPropertyChanged(nameof(Dp01SerialNumber));
            }
        }
        /// <summary>
        /// Built once on first access; CanSetAddress serves as its can-execute check.
        /// </summary>
        public ICommand SetAddressCommand => _setAddressCommand ?? (_setAddressCommand = new RelayCommand(SetAddress, CanSetAddress));

        public string ViewAddress
        {
            get => _viewAddress;
            set
            {
                // No equality check here, so every assignment raises both notifications;
                // IsSerialNumber is raised too because it is derived from this text.
                _viewAddress = value;
                OnPropertyChanged(nameof(ViewAddress));
                OnPropertyChanged(nameof(IsSerialNumber));
                // Text that is not a serial number leaves the current CounterType untouched.
                if (!IsSerialNumber)
                    return;

                // Only the three listed device types map to a counter type; any other device found
                // for the serial number sets Unknown, which disables the command.
                var hopeDeviceInfo = HopeToDeviceXml.Instance.GetDeviceInfo(ViewAddress);
                var deviceType = (DeviceType)hopeDeviceInfo.DeviceType;
                if (deviceType == DeviceType.DeviceType_ElectricitySwift04)
                    CounterType = CounterType.ctS04;
                else if (deviceType == DeviceType.DeviceType_ElectricitySwift05)
                    CounterType = CounterType.ctS05;
                else if (deviceType == DeviceType.DeviceType_ElectricitySwift07)
                    CounterType = CounterType.ctS07;
                else
                    CounterType = CounterType.Unknown;
            }
        }
        public CounterType CounterType
        {
            get => _counterType;
            set
            {
                _counterType = value;
                OnPropertyChanged(nameof(CounterType));

                // The forced DisplayType change happens after CounterType has been announced, so
                // bindings see two separate notifications.
                if (CounterType == CounterType.ctS05)
                    DisplayType = DisplayType.dtGeneral;
            }
        }
        public DisplayType DisplayType
        {
            get => _displayType;
            set
            {
                _displayType = value;
                // An undefined numeric value, such as an integer cast to DisplayType outside its
                // declared members, is replaced by dtGeneral before anyone is notified.
                if (!System.Enum.IsDefined(typeof(DisplayType), _displayType))
                    _displayType = Model.DisplayType.dtGeneral;

                OnPropertyChanged(nameof(DisplayType));
            }
        }
        public IEnumerable<CounterType> AcceptedCounterTypes => _acceptedCounterTypes;
        public NetworkAddressBuilder DisplayNetworkAddress
        {
            get
            {
                // A null ViewAddress is treated as empty text, so the builder always gets a
                // string.
                var version = NetworkAddressBuilder.AnalyseAlgorithmVersion(ViewAddress ?? string.Empty);

                var networkAddress = NetworkAddressBuilder.GetNetworkAddressBySerialNumber(
                    ViewAddress ?? string.Empty);

                return NetworkAddressBuilder.CreateDisplayNetworkAddress(
                    version, networkAddress, DisplayType, CounterType);
            }
        }
        public NetworkAddressBuilder CounterNetworkAddress
        {
            get
            {
                var version = NetworkAddressBuilder.AnalyseAlgorithmVersion(ViewAddress ?? string.Empty);

                var networkAddress = NetworkAddressBuilder.GetNetworkAddressBySerialNumber(
                    ViewAddress ?? string.Empty);

                return NetworkAddressBuilder.CreateCounterNetworkAddress(
                    version, networkAddress, DisplayType, CounterType);
            }
        }
        /// <summary>
        /// Stays false unless the command ran, which lets the caller tell a confirmed dialog from
        /// one closed another way.
        /// </summary>
        public bool DeviceSelected { get; private set; }
        public bool IsSerialNumber
        {
            get
            {
                var version = NetworkAddressBuilder.AnalyseAlgorithmVersion(_viewAddress ?? string.Empty);

                return NetworkAddressBuilder.CheckSerialNumber(version, ViewAddress);
            }
        }
        private string RealDisplayAddress
        {
            get
            {
                if (!IsSerialNumber)
                    return ViewAddress;

                // For a serial number the first six characters are dropped; other text is returned
                // as typed.
                return ViewAddress?.Substring(6);
            }
        }

        /// <summary>
        /// Example: with integration enabled but the user not opting in, the DP-01 number is
        /// ignored; once the user opts in, it must be exactly 14 digits.
        /// </summary>
        public bool CanSetAddress() =>
            CounterType != CounterType.Unknown && DisplayType != DisplayType.dtUnknown &&
            IsSerialNumber && (!(IsHopeIntegrationEnabled && IsUserWantIntegration) || HopeIntegrationViewModel.IsSerialNumberValid(Dp01SerialNumber));

        private void SetAddress()
        {
            // Set before CloseView so the flag is already true for whatever reacts to the close.
            DeviceSelected = true;
            CloseView();
        }

        private ICommand _setAddressCommand;
        private bool _isUserWantIntegration = false;
        private DisplayType _displayType;
        private CounterType _counterType = CounterType.Unknown;
        private string _dp01SerialNumber = string.Empty;
        /// <summary>
        /// Starts empty rather than null, so IsSerialNumber can be evaluated before any input.
        /// </summary>
        private string _viewAddress = string.Empty;
    }
}
