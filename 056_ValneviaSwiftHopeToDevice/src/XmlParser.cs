/*
 * Builds the device list from an XML document. Every child element of the document's last node
 * becomes one DeviceCodeInfo. Each of its child elements is applied through a table that maps the
 * element name to a setter with its parse rule. An unknown element name, an unparsable value or a
 * wrong child count aborts the whole parse with an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Valnevia.Swift.HopeToDevice
{
    /// <summary>
    /// Содержит вспомогательные методы для загрузки кодов устройств из XML-файлов.
    /// </summary>
    internal static class XmlParser
    {
        /// <summary>
        /// Получить список информации об устройстве из файла из документа.
        /// </summary>
        /// <param name="doc">Загруженный XML-файл.</param>
        /// <returns><c>DeviceCodeInfo</c>.</returns>
        /// <exception cref="FormatException">Некорректный формат документа.</exception>
        public static List<DeviceCodeInfo> Parse(XDocument doc)
        {
            // Only the document's last node is read as the root, so a comment or processing
            // instruction after the root element makes this null.
            var last = doc.LastNode as XElement;

            if (last == null)
            {
                throw new FormatException();
            }

            var result = new List<DeviceCodeInfo>();

            // Non-element children such as text or comments are skipped, and an empty root yields
            // an empty list.
            foreach (var item in last.Nodes().OfType<XElement>())
            {
                result.Add(Convert(item));
            }

            return result;
        }

        /// <summary>
        /// Преобразование элемента в информацию об устройстве.
        /// </summary>
        private static DeviceCodeInfo Convert(XElement item)
        {
            // A fresh object with empty-string defaults receives the values.
            var deviceInfo = new DeviceCodeInfo();
            var counter = 0;

            foreach (var subelemnt in item.Nodes().OfType<XElement>())
            {
                // An element name missing from the table makes the dictionary indexer throw
                // KeyNotFoundException. int.Parse and bool.Parse throw FormatException on bad
                // text, and bool.Parse accepts "true" or "false" in any letter case.
                _rules[subelemnt.Name.LocalName].Invoke(deviceInfo, subelemnt.Value);
                counter++;
            }

            // 36 is the number of entries in the rule table. The count is of elements, not
            // distinct names, so a repeated element is applied again, with the later value
            // winning, and still counts.
            if (counter != 36)
            {
                throw new FormatException();
            }

            return deviceInfo;
        }

        private delegate void SetValueAction(DeviceCodeInfo target, string value);

        /// <summary>
        /// Integer fields parse with the current culture, while RatedVoltage and BackupPower parse
        /// with the invariant culture, so their text uses a dot as the decimal separator.
        /// </summary>
        private static readonly Dictionary<string, SetValueAction> _rules = new Dictionary<string, SetValueAction>
        {
            ["DeviceCode"] = (t, v) => t.DeviceCode = v,
            ["DeviceType"] = (t, v) => t.DeviceType = int.Parse(v),
            ["HopeCode"] = (t, v) => t.HopeCode = int.Parse(v),
            ["DeviceName"] = (t, v) => t.DeviceName = v,
            ["AccuracyClassP"] = (t, v) => t.AccuracyClassP = v,
            ["AccuracyClassQ"] = (t, v) => t.AccuracyClassQ = v,
            ["AmperageBase"] = (t, v) => t.AmperageBase = int.Parse(v),
            ["AmperageMax"] = (t, v) => t.AmperageMax = int.Parse(v),
            ["RatedVoltage"] = (t, v) => t.RatedVoltage = double.Parse(v, CultureInfo.InvariantCulture),
            ["HasRS485"] = (t, v) => t.HasRS485 = bool.Parse(v),
            ["HasRS485Second"] = (t, v) => t.HasRS485Second = bool.Parse(v),
            ["HasPLC"] = (t, v) => t.HasPLC = bool.Parse(v),
            ["HasPLCModification"] = (t, v) => t.HasPLCModification = bool.Parse(v),
            ["HasPLCG3"] = (t, v) => t.HasPLCG3 = bool.Parse(v),
            ["HasZibBeeSL"] = (t, v) => t.HasZibBeeSL = bool.Parse(v),
            ["HasCAN"] = (t, v) => t.HasCAN = bool.Parse(v),
            ["HasEthernet"] = (t, v) => t.HasEthernet = bool.Parse(v),
            ["HasZigBee"] = (t, v) => t.HasZigBee = bool.Parse(v),
            ["HasRadoInterface"] = (t, v) => t.HasRadoInterface = bool.Parse(v),
            ["HasGSM"] = (t, v) => t.HasGSM = bool.Parse(v),
            ["HasBluetooth"] = (t, v) => t.HasBluetooth = bool.Parse(v),
            ["Relays"] = (t, v) => t.Relays = v,
            ["RelayCount"] = (t, v) => t.RelayCount = int.Parse(v),
            ["ImpulsInput"] = (t, v) => t.ImpulsInput = bool.Parse(v),
            ["TSCount"] = (t, v) => t.TSCount = int.Parse(v),
            ["NeutralCurrentControl"] = (t, v) => t.NeutralCurrentControl = bool.Parse(v),
            ["IlluminationIndicator"] = (t, v) => t.IlluminationIndicator = bool.Parse(v),
            ["EquipmentPlacement"] = (t, v) => t.EquipmentPlacement = bool.Parse(v),
            ["SlotZigBee"] = (t, v) => t.SlotZigBee = bool.Parse(v),
            ["SlotRadio"] = (t, v) => t.SlotRadio = bool.Parse(v),
            ["SlotGSM"] = (t, v) => t.SlotGSM = bool.Parse(v),
            ["LinkChannels"] = (t, v) => t.LinkChannels = v,
            ["ExchangeProtocol"] = (t, v) => t.ExchangeProtocol = v,
            ["PowerSupplyVoltage"] = (t, v) => t.PowerSupplyVoltage = v,
            ["BackupPower"] = (t, v) => t.BackupPower = double.Parse(v, CultureInfo.InvariantCulture),
            ["HasRussianCPU"] = (t, v) => t.HasRussianCPU = bool.Parse(v),
        };
    }
}
