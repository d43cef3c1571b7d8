/*
 * A meter from the Import XML, which ToOld converts into an old Device together with all its
 * channels.
 */
using System.Linq;
using System.Xml.Serialization;

namespace Valnevia.Measures.Storage.Xml.EnergySphere
{
    [XmlRoot]
    public class Device
    {
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public string SerialNumber;
        [XmlAttribute("CoefI")]
        public int Ki;
        [XmlAttribute("CoefU")]
        public int Ku;
        [XmlElement("Channel")]
        public Channel[] Channels;

        public Grid.MeteringsStorageXML.XML.Old.Device ToOld()
        {
            // Only these five members are copied, and the rest keep the old Device defaults. A
            // missing CoefI or CoefU arrives as 0 and replaces the default of 1.
            return new Grid.MeteringsStorageXML.XML.Old.Device()
            {
                Name = Name,
                SerialNumber = SerialNumber,
                Ki = Ki,
                Ku = Ku,
                Channels = Channels.Select(c => c.ToOld()).ToList()
            };
        }
    }
}
