/*
 * Loads meter data from either the old DEVICE format or the EnergySphere Import format and always
 * returns old Device objects. It also saves old Devices in code page 1251. Load reads the stream
 * once to find the root element, rewinds it, then hands it to the deserializer for that format.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Globalization;

namespace Valnevia.Measures.Storage.Xml
{
    public class XmlMeasuresStorage
    {
        public static void Save(Grid.MeteringsStorageXML.XML.Old.Device device, string filePath)
        {
            // CreateNew throws if the file already exists.
            using (FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
            {
                Save(device, fs);
            }
        }
        public static void Save(Grid.MeteringsStorageXML.XML.Old.Device device, Stream stream)
        {
            XmlSerializer s = new XmlSerializer(typeof(Grid.MeteringsStorageXML.XML.Old.Device));
            XmlTextWriter w = new XmlTextWriter(stream, Encoding.GetEncoding(1251));
            s.Serialize(w, device);
        }

        public static Grid.MeteringsStorageXML.XML.Old.Device[] Load(string filePath)
        {
            using (FileStream fs = File.OpenRead(filePath))
            {
                return Load(fs);
            }
        }

        public static Grid.MeteringsStorageXML.XML.Old.Device[] Load(Stream stream)
        {
            XmlDocument xd = new XmlDocument();
            xd.Load(stream);
            // The first read consumed the document, so the stream must be seekable; it is rewound
            // here for the second, typed read.
            stream.Seek(0, SeekOrigin.Begin);
            // Root names are case-folded before matching, so "DEVICE" becomes "Device" and
            // "IMPORT" becomes "Import". Any other root throws NotSupportedException.
            string rootName = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(xd.DocumentElement.Name.ToLower());
            switch (rootName)
            {
                case "Device":
                    return LoadOldScheme(stream);
                case "Import":
                    return LoadEnergySphereScheme(stream);
                default:
                    throw new NotSupportedException();
            }
        }

        private static Grid.MeteringsStorageXML.XML.Old.Device[] LoadOldScheme(Stream stream)
        {
            var s = new XmlSerializer(typeof(Grid.MeteringsStorageXML.XML.Old.Device));
            Grid.MeteringsStorageXML.XML.Old.Device d = s.Deserialize(stream) as Grid.MeteringsStorageXML.XML.Old.Device;
            // A DEVICE file holds one meter, which is returned as a one-element array to match the
            // Import branch.
            return new Grid.MeteringsStorageXML.XML.Old.Device[] { d };
        }

        private static Grid.MeteringsStorageXML.XML.Old.Device[] LoadEnergySphereScheme(Stream stream)
        {
            var s = new XmlSerializer(typeof(EnergySphere.Import));
            EnergySphere.Import i = s.Deserialize(stream) as EnergySphere.Import;
            return i.Devices.Select(d => d.ToOld()).ToArray();
        }
    }
}
