using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Valnevia.Swift.HopeToDevice;

namespace VELRENIA.RCD.Model
{
    /// <summary>
    /// The program's one device catalogue, loaded from HopeToDevice.xml at the start.
    /// </summary>
    public static class HopeToDeviceXml
    {
        private static HopeToDeviceFactory _instance;
        private static ILookup<int, int> _hopeCodesByDeviceType;

        public static HopeToDeviceFactory Instance =>
            _instance ?? throw new InvalidOperationException("HopeToDevice.xml is not loaded");

        /// <summary>
        /// Throws when the file is missing or malformed; the start then stops.
        /// </summary>
        public static void Initialize(string pathToFile)
        {
            _instance = new HopeToDeviceFactory(pathToFile);
            _hopeCodesByDeviceType = XDocument.Load(pathToFile).Root.Elements()
                .ToLookup(x => (int)x.Element("DeviceType"), x => (int)x.Element("HopeCode"));
        }

        /// <summary>
        /// The first serial prefix listed for a device type, or null when none is.
        /// </summary>
        public static int? GetHopeCode(DeviceType deviceType)
        {
            var codes = _hopeCodesByDeviceType?[(int)deviceType] ?? Enumerable.Empty<int>();
            return codes.Any() ? codes.First() : (int?)null;
        }
    }
}
