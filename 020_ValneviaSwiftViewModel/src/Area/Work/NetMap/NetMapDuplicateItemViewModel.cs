using System;
using Valnevia.Swift.Model.Objects.Devices.NetMap;

namespace Valnevia.Swift.ViewModel.Area.Work.NetMap
{
    /// <summary>
    /// A meter seen in the net maps of more than one of the selected communicators.
    /// </summary>
    public class NetMapDuplicateItemViewModel
    {
        internal NetMapDuplicateItemViewModel(DeviceRecord record)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            SerialNumber = record.SerialNumber;
            Address = record.Address;
            ConnectQuality = record.ConnectQuality.ToLocString();
            TypeName = global::VELRENIA.Model.HopeToDevice.GetDeviceInfo(record.SerialNumber).DeviceName;
        }

        public string SerialNumber { get; }

        public int Address { get; }

        public string ConnectQuality { get; }

        public string TypeName { get; }
    }
}
