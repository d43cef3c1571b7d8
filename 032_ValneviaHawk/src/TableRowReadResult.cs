/*
 * Holds one archive row read from a device: the communication result passed to ResultBase, the
 * table identifier, a timestamp, the cells and a read status. ReadResult defaults to
 * ReadParamResultCode.Success, so callers building a row after a good exchange may omit it.
 * Deconstruct returns all five values in constructor order.
 */
using System;


namespace Valnevia.Hawk
{
    /// <summary>
    /// Представляет результат чтения записи из архива
    /// </summary>
    public sealed record TableRowReadResult : ResultBase
    {
        /// <summary>
        /// Создаёт новый объект <see cref="TableRowReadResult"/> по-умолчанию
        /// </summary>
        public TableRowReadResult(
            CommunicationResult CommResult,
            ParamId TableId,
            DateTimeOffset Timestamp,
            TableCell[] Cells,
            ReadParamResultCode ReadResult = ReadParamResultCode.Success) : base(CommResult)
        {
            this.TableId = TableId;
            this.Timestamp = Timestamp;
            this.Cells = Cells;
            this.ReadResult = ReadResult;
        }

        public ParamId TableId { get; init; }

        public DateTimeOffset Timestamp { get; init; }

        /// <summary>
        /// The array is kept by reference, so record equality compares Cells by reference rather
        /// than by content, and later changes to the caller's array show through.
        /// </summary>
        public TableCell[] Cells { get; init; }

        public ReadParamResultCode ReadResult { get; init; }

        public void Deconstruct(
            out CommunicationResult CommResult,
            out ParamId TableId,
            out DateTimeOffset Timestamp,
            out TableCell[] Cells,
            out ReadParamResultCode ReadResult)
        {
            CommResult = this.CommResult;
            TableId = this.TableId;
            Timestamp = this.Timestamp;
            Cells = this.Cells;
            ReadResult = this.ReadResult;
        }
    }
}
