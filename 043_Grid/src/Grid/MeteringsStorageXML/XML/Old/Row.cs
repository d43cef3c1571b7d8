/*
 * One ROW of interval data in the old format, written as attributes. The timestamp and the winter
 * flag go through proxies that format them the way the file expects.
 */
using System;
using System.Xml.Serialization;

namespace Grid.MeteringsStorageXML.XML.Old
{
    /*
	 *  Неполная схема
	 <ROW PERIOD="30" VALUE_UNIT=".0002777777778" VALUE=".25" VALUE_INDICATION="30.31180556" FLAG="0"
				TIME="20060101T00:00:00:000" WINTER_SUMMER="0"/>
	*/
    [XmlRoot("ROW")]
    public class Row
    {
        [XmlAttribute("TIME")]
        public string TimestampProxy
        {
            get
            {
                // Writes five fractional digits, so 1 Jan 2006 00:00 becomes
                // "20060101T00:00:00:00000". Utils.ParseDateTime lists this layout, so the value
                // reads back.
                return Timestamp.ToString(@"yyyyMMdd'T'HH':'mm':'ss':'fffff");
            }
            set
            {
                Timestamp = Utils.ParseDateTime(value);
            }
        }

        [XmlIgnore]
        public DateTime Timestamp;

        [XmlAttribute("PERIOD")]
        public int Period;

        [XmlAttribute("VALUE_UNIT")]
        public double Consumption;

        [XmlAttribute("VALUE")]
        public double Impulses;

        [XmlAttribute("VALUE_INDICATION")]
        public double Indication;

        [XmlAttribute("FLAG")]
        public short Flags;

        [XmlAttribute("WINTER_SUMMER")]
        public short WinterProxy
        {
            get
            {
                return (short)(Winter ? 1 : 0);
            }
            set
            {
                // Any non-zero WINTER_SUMMER value reads as true; only 0 or 1 is written.
                Winter = value == 0 ? false : true;
            }
        }

        [XmlIgnore]
        public bool Winter;
    }
}
