/*
 * Holds the result of syncing a device's clock with the computer: the communication result passed
 * to ResultBase, a timestamp and a TimeSyncResultCode. Deconstruct mirrors the constructor's
 * parameter order.
 */
using System;

namespace Valnevia.Hawk
{
    /// <summary>
    /// Представляет результат синхронизации времени прибора с компьютером
    /// </summary>
    public sealed record TimeSyncResult : ResultBase
    {        
        /// <summary>
        /// Создаёт новый объект <see cref="TimeSyncResult"/> по-умолчанию
        /// </summary>
        public TimeSyncResult(CommunicationResult CommResult,
            DateTime Timestamp,
            TimeSyncResultCode ErrorCode) : base(CommResult)
        {
            this.Timestamp = Timestamp;
            this.ErrorCode = ErrorCode;
        }

        /// <summary>
        /// Unlike TimeReadResult, this timestamp is a DateTime with no UTC offset, so the offset is
        /// not kept by this type.
        /// </summary>
        public DateTime Timestamp { get; init; }

        public TimeSyncResultCode ErrorCode { get; init; }

        public void Deconstruct(out CommunicationResult CommResult,
            out DateTime Timestamp,
            out TimeSyncResultCode ErrorCode)
        {
            CommResult = this.CommResult;
            Timestamp = this.Timestamp;
            ErrorCode = this.ErrorCode;
        }
    }
}
