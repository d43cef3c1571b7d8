/*
 * Tree node for XML: each ITEM element carries a string Value and any nested ITEM elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality
{
    [XmlRoot("ITEM")]
    public class DlmsArrayItem
    {
        public string Value { get; set; }

        [XmlElement("ITEM")]
        public List<DlmsArrayItem> Items { get; set; }
    }
}
