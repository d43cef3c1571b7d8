/*
 * Holds the result of a device-time query: the communication result passed to ResultBase, the
 * device time, a daylight-saving flag, a Delta and a Timestamp. The constructor only stores
 * values, so no relation between Time, Delta and Timestamp is computed or checked here.
 * Deconstruct returns the five values in constructor order.
 */
using System;

namespace Valnevia.Hawk
{
    /// <summary>
    /// Представляет результат запроса времени прибора
    /// </summary>
    public sealed record TimeReadResult : ResultBase
    {
        /// <summary>
        /// Создаёт новый объект <see cref="TimeReadResult"/> по умолчанию
        /// </summary>
        public TimeReadResult(
            CommunicationResult CommResult,
            DateTimeOffset Time,
            bool DaylightSaving,
            TimeSpan Delta,
            DateTimeOffset Timestamp) : base(CommResult)
        {
            this.Time = Time;
            this.DaylightSaving = DaylightSaving;
            this.Delta = Delta;
            this.Timestamp = Timestamp;
        }

        public DateTimeOffset Time { get; init; }

        public bool DaylightSaving { get; init; }

        /// <summary>
        /// Delta is stored as given; its sign and meaning come from whoever builds the result.
        /// </summary>
        public TimeSpan Delta { get; init; }

        public DateTimeOffset Timestamp { get; init; }

        public void Deconstruct(
            out CommunicationResult CommResult,
            out DateTimeOffset Time,
            out bool DaylightSaving,
            out TimeSpan Delta,
            out DateTimeOffset Timestamp)
        {
            CommResult = this.CommResult;
            Time = this.Time;
            DaylightSaving = this.DaylightSaving;
            Delta = this.Delta;
            Timestamp = this.Timestamp;
        }
    }
}
