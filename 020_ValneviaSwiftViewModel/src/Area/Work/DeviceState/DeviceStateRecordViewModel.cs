/*
 * Holds one row of the device state table: a device, a parameter label and its text value, with
 * the device's display name read from its underlying object on each access.
 */
using System;

using GalaSoft.MvvmLight;

using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.ViewModel.Base.Devices;


namespace Valnevia.Swift.ViewModel.Area.Work.DeviceState
{
    public class DeviceStateRecordViewModel : ViewModelBase
    {
        /// <summary>
        /// Device and parameter are required and throw when null; a null value is stored as an
        /// empty string, so Value is never null.
        /// </summary>
        public DeviceStateRecordViewModel(DeviceViewModel device, string parameter, string value)
        {
            Device = device ?? throw new ArgumentNullException(nameof(device));
            Parameter = parameter ?? throw new ArgumentNullException(nameof(parameter));
            if (value == null)
            {
                value = string.Empty;
            }
            Value = value;
        }

        public DeviceViewModel Device { get; }
        public string DeviceName => Device.GetObject().NameOrAddress();
        public string Parameter { get; }
        public string Value { get; }
    }
}
