/*
 * Turns one table row into an event. Column 0 becomes the timestamp. Column 1, an XML-serialised
 * DlmsArrayItem, is deserialised into one StatisticsItem per array item. The named properties read
 * fixed positions 0 through 17 of that array, so the array order decides which statistic each name
 * returns. The classes above read FMinus, FPlus, K0, K2 and UauMinus from it.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using VELRENIA.Model.DLMS;
using VELRENIA.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase
{
	public class ProlongedEvent
	{
		private readonly DateTime _timestamp;
		private readonly StatisticsItem[] _stats;

		public ProlongedEvent(global::VELRENIA.Model.DLMS.Table.Row r)
		{
			r[0].TryToDateTime(out _timestamp);

			var xs = new XmlSerializer(typeof(DlmsArrayItem));
			var sr = new System.IO.StringReader(r[1]);
			var a = (DlmsArrayItem)xs.Deserialize(sr);

			// Array order is kept, and each property below indexes this array directly, so reading
			// a position past its length throws IndexOutOfRangeException.
			_stats = a.Items.Select(stat => new StatisticsItem(stat)).ToArray();
		}

		public StatisticsItem FMinus => _stats[0];
		public StatisticsItem FPlus => _stats[1];
		public StatisticsItem K0 => _stats[2];
		public StatisticsItem K2 => _stats[3];
		public StatisticsItem UauMinus => _stats[4];
		public StatisticsItem UbuMinus => _stats[5];
		public StatisticsItem UcuMinus => _stats[6];
		public StatisticsItem U1uMinus => _stats[7];
		public StatisticsItem UauPlus => _stats[8];
		public StatisticsItem UbuPlus => _stats[9];
		public StatisticsItem UcuPlus => _stats[10];
		public StatisticsItem U1uPlus => _stats[11];
		public StatisticsItem UaMinus => _stats[12];
		public StatisticsItem UbMinus => _stats[13];
		public StatisticsItem UcMinus => _stats[14];
		public StatisticsItem UaPlus => _stats[15];
		public StatisticsItem UbPlus => _stats[16];
		public StatisticsItem UcPlus => _stats[17];
		public DateTime Timestamp => _timestamp;
	}
}
