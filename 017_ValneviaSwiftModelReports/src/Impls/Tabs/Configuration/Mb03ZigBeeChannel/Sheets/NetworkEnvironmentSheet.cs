/*
 * Renders ZigBee network environment records as a nine-column sheet, pairing a fixed header list
 * with one string row per record.
 */
using Valnevia.Swift.Model.Objects.Channels.Mb03ZigBeeModels;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Configuration.Mb03ZigBeeChannel.Sheets
{
    internal class NetworkEnvironmentSheet : ISheet
    {
        private readonly IReadOnlyList<Mb03ZigBeeNetworkEnvironmentRecord> _records;

        /// <summary>
        /// Position i of this list heads position i of every row from GetRows, so the two must be
        /// reordered together. The array is built once per instance and reads the resource strings
        /// at construction.
        /// </summary>
        public IReadOnlyList<string> Headers { get; } = new[] {
                "№",
                Strings.Properties.Resources.Link,
                Strings.Properties.Resources.Address,
                Strings.Properties.Resources.AddressZigBee,
                Strings.Properties.Resources.Quality,
                Strings.Properties.Resources.LQI,
                "Cost In",
                "Cost Out",
                "Age"
            };

        public NetworkEnvironmentSheet(IReadOnlyList<Mb03ZigBeeNetworkEnvironmentRecord> records)
            => _records = records;

        public string Name => Strings.Properties.Resources.NetworkEnvironment;
        public IEnumerable<IEnumerable<string>> GetRows()
        {
            // Rows are yielded lazily, and _records is read afresh on each enumeration. A null
            // Address becomes an empty cell. AddressZigBee and LqiDescription are placed as they
            // are, and the other values go through ToString.
            foreach (var r in _records)
                yield return new[] {
                    r.Number.ToString(),
                    r.CurrentSignalLevel.ToString(),
                    r.Address?.ToString() ?? string.Empty,
                    r.AddressZigBee,
                    r.LqiDescription,
                    r.Lqi.ToString(),
                    r.CostIn.ToString(),
                    r.CostOut.ToString(),
                    r.Age.ToString(),
                };
        }
    }
}
