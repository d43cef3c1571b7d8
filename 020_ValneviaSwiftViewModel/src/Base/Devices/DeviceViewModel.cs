using System;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.ViewModel.Base.Devices
{
    /// <summary>
    /// Device in the tree: its type, name and serial number, shown or hidden by the search.
    /// </summary>
    public class DeviceViewModel : BaseItemViewModel, ISearchField
    {
        public DeviceViewModel(Device device, Action<BaseObject, bool> onObjectHovered)
            : base(device, onObjectHovered)
        {
            device.SerialNumber.Changed += OnSerialNumberChanged;
        }

        /// <summary>
        /// Type of the device, e.g. C04.
        /// </summary>
        public override string NamePrefix => GetObject().ShortTypeName;

        /// <summary>
        /// Serial number of the device.
        /// </summary>
        public override string NamePostfix => GetObject().SerialNumber.Value;

        public string SerialNumber => GetObject().SerialNumber.Value;

        public override string FullName => $"{NamePrefix} {Name} {NamePostfix}";

        public void Show() => IsVisible = true;

        public void Hide() => IsVisible = false;

        public override void Cleanup()
        {
            GetObject().SerialNumber.Changed -= OnSerialNumberChanged;
            base.Cleanup();
        }

        /// <summary>
        /// Возвращает соответствующее устройство.
        /// </summary>
        internal new Device GetObject() => (Device)base.GetObject();

        private void OnSerialNumberChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(SerialNumber));
            RaisePropertyChanged(nameof(NamePostfix));
            RaisePropertyChanged(nameof(FullName));
        }
    }
}
