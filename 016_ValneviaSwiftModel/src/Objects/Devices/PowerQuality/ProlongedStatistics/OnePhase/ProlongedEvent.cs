/*
 * Turns one log table row into a record. Column 0 is parsed as its timestamp, and column 1 holds
 * XML that is deserialized into an array item. Each element of that item becomes a StatisticsItem,
 * read back by fixed position.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Valnevia.Swift.Model.Core;
using static VELRENIA.Model.DLMS.Table;
using VELRENIA.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.OnePhase
{
    public class ProlongedEvent
    {
        private readonly StatisticsItem[] _stats;
        private readonly System.DateTime _timestamp;

        public ProlongedEvent(Row r)
        {
            r[0].TryToDateTime(out _timestamp);
            var xmlSerializer = new XmlSerializer(typeof(DlmsArrayItem));
            var stringReader = new StringReader(r[1]);
            var value = (DlmsArrayItem) xmlSerializer.Deserialize(stringReader);



            _stats = value.Items.Select(stat => new StatisticsItem(stat)).ToArray();
        }

        /// <summary>
        /// Positions 0 to 5 follow the order of the deserialized items; a row with fewer than six
        /// items throws IndexOutOfRangeException only when a missing position is read.
        /// </summary>
        public StatisticsItem FMinus => _stats[0];

        public StatisticsItem FPlus => _stats[1];

        public StatisticsItem UuMinus => _stats[2];

        public StatisticsItem UuPlus => _stats[3];

        public StatisticsItem UMinus => _stats[4];

        public StatisticsItem UPlus => _stats[5];

        public System.DateTime Timestamp => _timestamp;
    }
}
