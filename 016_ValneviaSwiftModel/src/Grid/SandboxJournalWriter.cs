using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Valnevia.Journal;

namespace Grid
{
    /// <summary>
    /// The journal the configurator hands its sandbox manager: each record (a sandbox's diagnostic,
    /// its unexpected stop) is written to the configurator's log.
    /// </summary>
    public class SandboxJournalWriter : IJournalWriter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public Task WriteRecordsAsync(IEnumerable<PutRecord> records, CancellationToken cancellation = default)
        {
            foreach (var record in records)
            {
                Logger.Log(record.Code == Code.SystemTimeChanged ? LogLevel.Warn : LogLevel.Error,
                    "{0} {1}: {2} {3} {4} {5}", record.Timestamp, record.Module, record.Code, record.ExtendedData, record.Parameter, record.Value);
            }

            return Task.CompletedTask;
        }
    }
}
