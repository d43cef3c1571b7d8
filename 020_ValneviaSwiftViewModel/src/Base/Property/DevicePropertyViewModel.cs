using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.ViewModel.Base.Property
{
    /// <summary>
    /// Connection settings of the selected device: address and password.
    /// </summary>
    public class DevicePropertyViewModel : PropertyGroupViewModel
    {
        private Device _device;

        internal DevicePropertyViewModel(string name) : base(name)
        {
        }

        /// <summary>
        /// The device whose settings are shown; null while none or several are selected.
        /// </summary>
        public Device Device
        {
            get => _device;
            internal set
            {
                if (_device == value)
                    return;
                _device = value;
                Address = value == null ? null : new PropertyViewModel<int>(value.Address);
                Password = value == null ? null : new PropertyViewModel<string>(value.Password);
                RaisePropertyChanged(string.Empty);
            }
        }

        public PropertyViewModel<int> Address { get; private set; }

        public PropertyViewModel<string> Password { get; private set; }
    }
}
