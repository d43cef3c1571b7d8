using System;

namespace Valnevia.Hawk
{
    /// <summary>
    /// Represents the result of a DisplayListWrite operation.
    /// </summary>
    /// <param name="CommResult">The communication result.</param>
    /// <param name="Timestamp">The timestamp of the operation.</param>
    /// <param name="DisplayList">The DisplayList that was written.</param>
    /// <param name="WriteResult">The result of the write operation.</param>
    public sealed record DisplayListWriteResult(CommunicationResult CommResult, DisplayList DisplayList, DateTimeOffset Timestamp, DisplayListWriteResultCode WriteResult = DisplayListWriteResultCode.Success)
        : ResultBase(CommResult);
}
