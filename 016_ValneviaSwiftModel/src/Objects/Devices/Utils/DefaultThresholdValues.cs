/*
 * Loads per-device default threshold settings from an XML file once, when the class is first used,
 * and serves them by device type name. The file nests Device elements, each with a TypeName
 * attribute, inside a ThresholdDefaultValues element. Each Device holds ValueDefinition elements,
 * which ThresholdsDefaultValues indexes by a class id, logical name and attribute key. The three
 * classes share one forward-only XmlReader, and each loader leaves the reader on the following
 * node so the caller's loop can test its name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Valnevia.Swift.Model.Properties;
using VELRENIA.Model.DLMS;
using VELRENIA.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.Utils
{
    internal static class DefaultThresholdValues
    {
        /// <summary>
        /// Keyed by the TypeName attribute; the static constructor fills it and later code only
        /// reads it.
        /// </summary>
        private static Dictionary<string, ThresholdsDefaultValues> DeviceThresholdDefaults;

        static DefaultThresholdValues()
        {
            // Runs before the first member access; an error reading the file surfaces as
            // TypeInitializationException and leaves the class unusable for the rest of the
            // process.
            DeviceThresholdDefaults = Load(Path.Combine(Valnevia.Swift.Model.Utils.GetAssemblyFolder(), Settings.Default.ThresholdsDefaultsXml));
        }

        private static Dictionary<string, ThresholdsDefaultValues> Load(string fileName)
        {
            var result = new Dictionary<string, ThresholdsDefaultValues>();
            // Comments and whitespace are skipped so that each Read lands on the next element,
            // which the position-based parsing below relies on.
            var settings = new XmlReaderSettings
                               {
                                    IgnoreComments = true,
                                    IgnoreProcessingInstructions = true,
                                    IgnoreWhitespace = true
                               };

            var xmlReader = XmlReader.Create(fileName, settings);

            // Moves to the root element and then to its first Device child; if there is none, the
            // loop below does not run and the dictionary stays empty.
            xmlReader.ReadToFollowing(XmlElementName);
            xmlReader.ReadToDescendant(XmlDevice);
            while (xmlReader.Name == XmlDevice)
            {
                LoadThresholdsDefaultValuesForDevice(xmlReader, result); // xmlReader.Read внутри
            }

            xmlReader.Close();
            xmlReader.Dispose();

            return result;
        }

        private static void LoadThresholdsDefaultValuesForDevice(XmlReader reader,
            IDictionary<string, ThresholdsDefaultValues> defValues)
        {
            // Read before moving on, because GetAttribute only works while the reader sits on the
            // Device start element; the following Read moves to its first ValueDefinition.
            var deviceType = reader.GetAttribute(XmlDeviceTypeNameAttr);
            reader.Read();

            var tdf = new ThresholdsDefaultValues();
            tdf.Load(reader);

            // Steps past the Device end element onto the next Device, or onto whatever follows,
            // which ends the loop in Load.
            reader.Read();
            // A repeated TypeName makes Dictionary.Add throw ArgumentException, which aborts the
            // whole load.
            defValues.Add(deviceType, tdf);
        }

        #region XML-Elements
        private const string XmlElementName = "ThresholdDefaultValues";
        private const string XmlDevice = "Device";
        private const string XmlDeviceTypeNameAttr = "TypeName";
        #endregion

        /// <summary>
        /// Each lookup throws KeyNotFoundException when the file has no Device with that TypeName.
        /// </summary>
        public static ThresholdsDefaultValues ValneviaC04 { get { return DeviceThresholdDefaults["ValneviaC04"]; } }
        public static ThresholdsDefaultValues ValneviaC05 { get { return DeviceThresholdDefaults["ValneviaC05"]; } }
        public static ThresholdsDefaultValues ValneviaC07 { get { return DeviceThresholdDefaults["ValneviaC07"]; } }
    }

    internal class ThresholdsDefaultValues
    {
        public ThresholdsDefaultValues()
        {
            DefaultValues = new Dictionary<string, ThresholdDefaultValue>();
        }

        public void Load(XmlReader reader)
        {
            // Stops at the first node that is not a ValueDefinition, normally the Device end
            // element.
            while (reader.Name == XmlValueDefinitionElement)
            {
                var def = new ThresholdDefaultValue();
                def.Load(reader);

                // Example: CID 3, a logical name rendered as 1.0.32.7.0.255 and attribute 2 give
                // "CID=3;LN=1.0.32.7.0.255;Att=2", the key Ua reads, so the keys below match only
                // if LogicalName formats in that dotted form. Duplicate keys throw
                // ArgumentException.
                DefaultValues.Add(
                    string.Format("CID={0};LN={1};Att={2}", def.Definition.ClassId, def.Definition.LogicalName,
                                  def.Definition.AttributeIndex), def);
            }
        }

        public ThresholdDefaultValue GetThresholdDefaultValueFromDLMSCode(string dlmsCode)
        {
            return DefaultValues[dlmsCode];
        }

        #region Значения

        public ThresholdDefaultValue U => Ua;
        public ThresholdDefaultValue Ua => DefaultValues["CID=3;LN=1.0.32.7.0.255;Att=2"];
        public ThresholdDefaultValue Ub => DefaultValues["CID=3;LN=1.0.52.7.0.255;Att=2"];
        public ThresholdDefaultValue Uc => DefaultValues["CID=3;LN=1.0.72.7.0.255;Att=2"];

        public ThresholdDefaultValue I => Ia;
        public ThresholdDefaultValue Ia => DefaultValues["CID=3;LN=1.0.31.7.0.255;Att=2"];
        public ThresholdDefaultValue Ib => DefaultValues["CID=3;LN=1.0.51.7.0.255;Att=2"];
        public ThresholdDefaultValue Ic => DefaultValues["CID=3;LN=1.0.71.7.0.255;Att=2"];
        public ThresholdDefaultValue IDiff => DefaultValues["CID=3;LN=1.0.31.7.128.255;Att=2"];

        public ThresholdDefaultValue PowerPEInstant => DefaultValues["CID=3;LN=1.0.1.7.0.255;Att=2"];
        public ThresholdDefaultValue PowerPEaInstant => DefaultValues["CID=3;LN=1.0.21.7.0.255;Att=2"];
        public ThresholdDefaultValue PowerPEbInstant => DefaultValues["CID=3;LN=1.0.41.7.0.255;Att=2"];
        public ThresholdDefaultValue PowerPEcInstant => DefaultValues["CID=3;LN=1.0.61.7.0.255;Att=2"];

        public ThresholdDefaultValue T => DefaultValues["CID=3;LN=0.0.96.9.0.255;Att=2"];

        public ThresholdDefaultValue IntensityMagneticField => DefaultValues["CID=3;LN=0.0.128.9.15.255;Att=2"];

        #endregion

        #region Xml

        private const string XmlValueDefinitionElement = "ValueDefinition";

        public Dictionary<string, ThresholdDefaultValue> DefaultValues { get; }

        #endregion
    }

    /// <summary>
    /// One threshold definition read from a ValueDefinition element: the DLMS address comes from
    /// its attributes, and the enabled flag with low and high limits comes from its child elements.
    /// </summary>
    internal class ThresholdDefaultValue
    {
        public void Load(XmlReader reader)
        {
            // On any other element nothing is read and Definition stays null; the loop in
            // ThresholdsDefaultValues.Load never calls it that way.
            if (reader.Name != "ValueDefinition")
                return;

            Definition = new ValueDefinition();
            Definition.Name = reader.GetAttribute("Name");
            Definition.ClassId = Convert.ToUInt16(reader.GetAttribute("CID"));
            Definition.SetLogicalName(reader.GetAttribute("LN"));
            // Convert.ToUInt16 and Convert.ToSByte turn a missing attribute into 0 and throw on
            // text that is not a number in range.
            Definition.AttributeIndex = Convert.ToSByte(reader.GetAttribute("Att"));

            reader.Read();

            // Each ReadElementContentAs call consumes one element whatever its name, so the
            // children must appear in this order: enabled flag, Lo, then Hi.
            IsEnabled = reader.ReadElementContentAsBoolean();
            Lo = reader.ReadElementContentAsDouble();
            Hi = reader.ReadElementContentAsDouble();


            // Steps past the ValueDefinition end element onto the next sibling.
            reader.Read();
        }

        #region Значения
        public ValueDefinition Definition { get; private set; }

        public bool IsEnabled { get; private set; }

        public double Hi { get; private set; }

        public double Lo { get; private set; }
        #endregion
    }
}
