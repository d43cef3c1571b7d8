/*
 * Maps one CHANNEL element of the old device XML: a typed, named channel with a date range and a
 * DATAPACKET of interval rows. The dates are exchanged through string proxies, so code should work
 * with Begin and End.
 */
using System;
using System.Xml.Serialization;

namespace Grid.MeteringsStorageXML.XML.Old
{
    /*
	 * <ROWDATA>
			<ROW PERIOD="30" VALUE_UNIT=".0002777777778" VALUE=".25" VALUE_INDICATION="30.31180556" FLAG="0"
				TIME="20060101T00:00:00:000" WINTER_SUMMER="0"/>
		</ROWDATA>
	 * */

    [XmlRoot("CHANNEL")]
    public class Channel
    {
        [XmlAttribute("IDTYPE_CHANNEL")]
        public int Type;

        [XmlAttribute("NAME_TYPE")]
        public string Name;

        [XmlAttribute("DATE_START")]
        public string BeginProxy
        {
            get
            {
                return Begin.ToString("dd.MM.yyyy");
            }
            set
            {
                Begin = Utils.ParseDateTime(value);
            }
        }

        [XmlAttribute("DATE_END")]
        public string EndProxy
        {
            get
            {
                return End.ToString("dd.MM.yyyy");
            }
            set
            {
                End = Utils.ParseDateTime(value);
            }
        }

        [XmlIgnore]
        public DateTime Begin;

        [XmlIgnore]
        public DateTime End;

        [XmlElement("DATAPACKET")]
        public DataPacket Data;

        /// <summary>
        /// Starts with an empty DataPacket so a new channel can take rows at once. A load replaces
        /// it when the file has a DATAPACKET element.
        /// </summary>
        public Channel()
        {
            this.Data = new DataPacket();
        }
    }
}
