/*
 * Holds the result of setting a device's time: the communication result handed to the ResultBase
 * constructor, a timestamp and a SetTimeResultCode. Deconstruct yields the three values in
 * constructor order, so positional deconstruction mirrors construction.
 */
using System;

namespace Valnevia.Hawk
{
    /// <summary>
    /// Представляет результат установки времени прибора
    /// </summary>
    public sealed record SetTimeResult : ResultBase
    {
        /// <summary>
        /// Создаёт новый объект <see cref="SetTimeResult"/> по-умолчанию
        /// </summary>
        public SetTimeResult(
            CommunicationResult CommResult,
            DateTime Timestamp,
            SetTimeResultCode ErrorCode) : base(CommResult)
        {
            // CommResult is not stored here; the base constructor receives it, and Deconstruct
            // reads it back from the inherited property.
            this.Timestamp = Timestamp;
            this.ErrorCode = ErrorCode;
        }

        public DateTime Timestamp { get; init; }

        public SetTimeResultCode ErrorCode { get; init; }

        public void Deconstruct(
            out CommunicationResult CommResult,
            out DateTime Timestamp,
            out SetTimeResultCode ErrorCode)
        {
            CommResult = this.CommResult;
            Timestamp = this.Timestamp;
            ErrorCode = this.ErrorCode;
        }
    }
}
