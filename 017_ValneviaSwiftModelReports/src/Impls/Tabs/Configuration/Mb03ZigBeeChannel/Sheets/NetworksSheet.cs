/*
 * Renders ZigBee network records as a seven-column sheet, with a fixed header list and one string
 * row per record.
 */
using Valnevia.Swift.Model.Objects.Channels.Mb03ZigBeeModels;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Configuration.Mb03ZigBeeChannel.Sheets
{
    internal class NetworksSheet : ISheet
    {
        private readonly IReadOnlyList<Mb03ZigBeeNetworkRecord> _records;

        /// <summary>
        /// Order matters: each header labels the value at the same index in GetRows, so PanId falls
        /// under NetKey and ExtendedPanId falls under NetworkId.
        /// </summary>
        public IReadOnlyList<string> Headers { get; } = new[] {
                "№",
                Strings.Properties.Resources.Channel,
                Strings.Properties.Resources.NetKey,
                Strings.Properties.Resources.NetworkId,
                Strings.Properties.Resources.Quality,
                Strings.Properties.Resources.LQI,
                Strings.Properties.Resources.SignalLevelWithDbm
            };

        public NetworksSheet(IReadOnlyList<Mb03ZigBeeNetworkRecord> records)
            => _records = records;

        public string Name => Strings.Properties.Resources.Networks;
        public IEnumerable<IEnumerable<string>> GetRows()
        {
            // Rows are yielded lazily, one per record. PanId, ExtendedPanId and LqiDescription are
            // placed as they are, and the rest go through ToString.
            foreach (var r in _records)
                yield return new[] {
                    r.Number.ToString(),
                    r.ChannelNumber.ToString(),
                    r.PanId,
                    r.ExtendedPanId,
                    r.LqiDescription,
                    r.Lqi.ToString(),
                    r.Rssi.ToString()
                };
        }
    }
}
