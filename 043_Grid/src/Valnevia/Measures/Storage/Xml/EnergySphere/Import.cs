/*
 * Root Import element, holding its meters as repeated Device children.
 */
using System.Xml.Serialization;

namespace Valnevia.Measures.Storage.Xml.EnergySphere
{
    [XmlRoot]
    public class Import
    {
        [XmlElement("Device")]
        public Device[] Devices;
    }
}
