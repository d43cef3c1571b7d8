/*
 * Maps a channel from the Import XML, with its rows, and converts it into the old Channel format
 * through ToOld.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Valnevia.Measures.Storage.Xml.EnergySphere
{   
    [XmlRoot] 
	public class Channel
	{
		[XmlAttribute]
		public string Type;

		[XmlElement("Row")]
		public Row[] Rows;
        public Grid.MeteringsStorageXML.XML.Old.Channel ToOld()
        {
            // Begin and End come from the smallest and largest End strings by string comparison
            // and are then parsed by the old proxies. Min and Max throw when Rows is empty.
            return new Grid.MeteringsStorageXML.XML.Old.Channel()
            {
                Name = Type,
                Type = GetChannelType(Type),
                BeginProxy = Rows.Min(r => r.Timestamp),
                EndProxy = Rows.Max(r => r.Timestamp),
                Data = new Grid.MeteringsStorageXML.XML.Old.DataPacket()
                {
                    Rows = Rows.Select(r => r.ToOld()).ToList()
                }
            };
        }

        /// <summary>
        /// Maps the four recognised channel names to types 1 through 4. Any other name throws
        /// NotSupportedException, which stops the whole conversion.
        /// </summary>
        private static int GetChannelType(string type)
        {
            switch (type)
            {
                case "Активная прямая":
                    return 1;
                case "Активная обратная":
                    return 2;
                case "Реактивная прямая":
                    return 3;
                case "Реактивная обратная":
                    return 4;
            }
            throw new NotSupportedException();
        }
    }
}
