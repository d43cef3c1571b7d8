using System;
using Valnevia.Swift.HopeToDevice;

namespace VELRENIA.Model
{
    /// <summary>
    /// The device catalogue (HopeToDevice.xml) of the configurator, over the catalogue reader of the
    /// HopeToDevice part. <see cref="Init"/> must run before the catalogue is read.
    /// </summary>
    public static class HopeToDevice
    {
        private static HopeToDeviceFactory _factory;

        /// <summary>Reads the catalogue file; without the file the catalogue the HopeToDevice part carries is used.</summary>
        public static void Init(string hopeToDeviceFileName)
        {
            _factory = System.IO.File.Exists(hopeToDeviceFileName) ? new HopeToDeviceFactory(hopeToDeviceFileName) : new HopeToDeviceFactory();
        }

        /// <summary>The catalogue entry of the serial number, or the default entry for a serial the catalogue does not know.</summary>
        public static DeviceCodeInfo GetDeviceInfo(string serialNumber)
        {
            if (_factory == null)
                throw new InvalidOperationException("HopeToDevice.Init was not called");
            return _factory.TryGetDeviceInfo(serialNumber, out var info) && info is DeviceCodeInfo code ? code : DeviceCodeInfo.Default;
        }
    }
}
