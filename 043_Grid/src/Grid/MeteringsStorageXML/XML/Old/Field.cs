/*
 * One FIELD entry of METADATA, naming a row column and its type code.
 */
using System;
using System.Xml.Serialization;

namespace Grid.MeteringsStorageXML.XML.Old
{
    [XmlRoot("FIELD")]
    public class Field
    {
        [XmlAttribute("attrname")]
        public string Name;

        [XmlAttribute("fieldtype")]
        public string Type;
    }
}
