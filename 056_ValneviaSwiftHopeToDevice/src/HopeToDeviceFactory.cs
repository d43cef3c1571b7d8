/*
 * Loads the device table from an XML file or an embedded resource into a map keyed by HopeCode. It
 * then resolves 14-digit serial numbers to device descriptions by their first six digits. When a
 * serial number has no match it falls back to the shared DeviceCodeInfo.Default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;


namespace Valnevia.Swift.HopeToDevice
{
    /// <summary>
    /// Фабрика устройств. <br />
    /// </summary>
    public class HopeToDeviceFactory
    {
        private readonly Dictionary<int, DeviceCodeInfo> _dictionary;

        /// <summary>
        /// Задается путь до файла HopeToDevice.xml.
        /// </summary>
        public HopeToDeviceFactory(string hopeToDeviceFileName)
        {
            //обработали исключение выше по стеку
            using var stream = new FileStream(hopeToDeviceFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            // A duplicate HopeCode in the table makes ToDictionary throw, so construction fails
            // rather than keeping either row.
            _dictionary = LoadByXDoc(stream);
        }

        /// <summary>Создание фабрик из ресурсов</summary>
        public HopeToDeviceFactory()
        {
            // A missing resource yields a null stream, which is turned into
            // InvalidOperationException before parsing.
            using var stream = Assembly
                                   .GetExecutingAssembly()
                                   .GetManifestResourceStream("Valnevia.Swift.HopeToDevice.Plugins.DlmsCosemFiles.HopeToDevice.xml")
                               ?? throw new InvalidOperationException();

            _dictionary = LoadByXDoc(stream);
        }

        public ILorlaVexInfo GetDeviceInfo(string serialNumber)
        {
            // A null serial makes the length test compare null with 14, which is unequal, so null
            // also takes this branch.
            if (serialNumber?.Length != 14 || !serialNumber.All(char.IsDigit))
            {
                return DeviceCodeInfo.Default;
            }

            // Example: "01234567890123" gives the key 12345, with the leading zero dropped.
            var key = int.Parse(serialNumber.Substring(0, 6));

            if (!_dictionary.TryGetValue(key, out var deviceInfo))
            {
                return DeviceCodeInfo.Default;
            }

            return deviceInfo;
        }

        public bool TryGetDeviceInfo(string serialNumber, out ILorlaVexInfo deviceInfo)
        {
            deviceInfo = GetDeviceInfo(serialNumber);
            // This is a reference comparison, so a stored row whose values happen to match Default
            // still counts as found.
            return !ReferenceEquals(deviceInfo, DeviceCodeInfo.Default);
        }

        /// <summary>
        /// Количество устройств в фабрике.
        /// </summary>
        public int Count => _dictionary.Count;

        private static Dictionary<int, DeviceCodeInfo> LoadByXDoc(Stream stream) =>
            XmlParser
                .Parse(XDocument.Load(stream))
                .ToDictionary(x => x.HopeCode, x => x);
    }
}
