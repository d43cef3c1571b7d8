/*
 * Reads and writes old-format XML with XmlSerializer, either on a stream or through a file path
 * that opens a FileStream for the stream overload.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Grid.MeteringsStorageXML.XML.Old
{
    public static class MeasuresStorage
    {
        public static void Save(Device device, Stream stream)
        {
            XmlSerializer s = new XmlSerializer(device.GetType());
            XmlTextWriter w = new XmlTextWriter(stream, Encoding.GetEncoding(1251));
            s.Serialize(w, device);
        }
        /// <summary>
        /// Returns object, so callers cast the result to T themselves.
        /// </summary>
        public static object Load<T>(Stream stream)
        {
            XmlSerializer s = new XmlSerializer(typeof(T));
            return s.Deserialize(stream);
        }
        public static object Load<T>(string filename)
        {
            object ret = null;
            // FileShare.None keeps other openers out of the file while it is read.
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                ret = Load<T>(fs);
            }
            return ret;
        }

        public static void Save(Device device, string fileName)
        {
            // CreateNew throws an IOException if the file already exists, so an existing file is
            // never overwritten.
            using (FileStream fs = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
            {
                Save(device, fs);
            }
        }
    }
}
