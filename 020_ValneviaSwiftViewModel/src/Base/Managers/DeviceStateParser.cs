using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using NLog;

namespace Valnevia.Swift.ViewModel.Base.Managers
{
    /// <summary>
    /// Texts of the bits of a meter's status and hardware failure registers, read from the
    /// device state dictionary (Status and HardwareFailure elements, Code a hexadecimal mask).
    /// </summary>
    public class DeviceStateParser
    {
        private readonly Dictionary<int, string> _status = new Dictionary<int, string>();
        private readonly Dictionary<int, string> _invertedStatus = new Dictionary<int, string>();
        private readonly Dictionary<int, string> _hardwareFailures = new Dictionary<int, string>();

        /// <summary>
        /// A missing or broken file is logged; the bits then show their masks.
        /// </summary>
        public void Load(string fileName)
        {
            try
            {
                // With DTDs ignored and no resolver, the file cannot pull in external entities or
                // documents.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                XPathDocument document;
                using (var reader = XmlReader.Create(fileName, settings))
                    document = new XPathDocument(reader);

                // The path is relative to the document root, so the root element must be
                // DeviceState.
                foreach (XPathNavigator node in document.CreateNavigator().Select("DeviceState/Status"))
                {
                    // Code is hexadecimal with an optional 0x prefix, so "0010" is 16. A missing
                    // or malformed Code throws and stops loading at that node.
                    int code = Code(node);
                    // A repeated Code overwrites the earlier text.
                    _status[code] = node.GetAttribute("Text", string.Empty);
                    string inverted = node.GetAttribute("InvertText", string.Empty);
                    // Without InvertText, the inverted bit shows its normal text.
                    _invertedStatus[code] = string.IsNullOrEmpty(inverted) ? _status[code] : inverted;
                }

                foreach (XPathNavigator node in document.CreateNavigator().Select("DeviceState/HardwareFailure"))
                    _hardwareFailures[Code(node)] = node.GetAttribute("Text", string.Empty);
            }
            catch (Exception ex)
            {
                // Entries parsed before the failure stay loaded. Calling Load again adds to the
                // same dictionaries.
                LogManager.GetCurrentClassLogger().Error(ex, "Сбой при загрузке описаний состояния прибора");
            }
        }

        public string StatusRegisterCodeDescription(int code, bool isInvert) =>
            Description(isInvert ? _invertedStatus : _status, code);

        public string HardwareExcRegisterCodeDescription(int code) => Description(_hardwareFailures, code);

        private static int Code(XPathNavigator node) => Convert.ToInt32(node.GetAttribute("Code", string.Empty), 16);

        private static string Description(Dictionary<int, string> texts, int code) =>
            texts.TryGetValue(code, out var text) ? text : $"0x{code:X4}";
    }
}
