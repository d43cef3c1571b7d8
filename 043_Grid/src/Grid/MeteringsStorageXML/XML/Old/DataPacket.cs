/*
 * Holds the DATAPACKET body of a channel: a version tag, the column metadata and the ROWDATA rows.
 * The constructor fills all three, so a fresh packet serializes complete.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Grid.MeteringsStorageXML.XML.Old
{
    [XmlRoot("DATAPACKET")]
    public class DataPacket
    {
        [XmlAttribute]
        public string Version;

        [XmlElement("METADATA")]
        public MetaData MetaData;

        [XmlArray("ROWDATA")]
        [XmlArrayItem("ROW")]
        public List<Row> Rows;

        public DataPacket()
        {
            this.Version = "1.0";
            this.MetaData = new MetaData();
            this.Rows = new List<Row>();
        }
    }
}
