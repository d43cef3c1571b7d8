/*
 * One interval row of the Import XML, with its end time kept as a raw string.
 */
using System.Xml.Serialization;

namespace Valnevia.Measures.Storage.Xml.EnergySphere
{
	/**
	 * 
	 <Row End="2013-02-01T03:30:00+03:00" Value="0.0233" Period="30" Indication="16.5663"/>
	 * 
	 * */
	[XmlRoot]
	public class Row
	{
		[XmlAttribute("Value")]
		public double Value;
		[XmlAttribute("Period")]
		public int Period;
		[XmlAttribute("Indication")]
		public double Indication;

		[XmlAttribute("End")]
		public string Timestamp;

        public Grid.MeteringsStorageXML.XML.Old.Row ToOld()
        {
            // Value becomes Impulses, and the End string is parsed through the old TimestampProxy.
            // Consumption, Flags and Winter stay at their defaults.
            return new Grid.MeteringsStorageXML.XML.Old.Row()
            {
                Impulses = this.Value,
                Period = this.Period,
                Indication = this.Indication,
                TimestampProxy = this.Timestamp
            };
        }
	}
}
