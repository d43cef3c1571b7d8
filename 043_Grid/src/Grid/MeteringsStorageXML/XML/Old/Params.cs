/*
 * Empty PARAMS element of METADATA, written as an empty tag.
 */
using System.Xml.Serialization;

namespace Grid.MeteringsStorageXML.XML.Old
{
    [XmlRoot("PARAMS")]
    public class Params
    {
    }
}
