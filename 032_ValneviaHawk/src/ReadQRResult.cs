using Valnevia.Data.Measures;
using System;

namespace Valnevia.Hawk;

/// <summary>
/// Result record for read operation of quantitative master record parameter
/// </summary>
/// <param name="CommResult">Communication result</param>
/// <param name="ParamId">The parameter identifier</param>
/// <param name="Value">The physical value of the parameter at the time of the request</param>
/// <param name="Timestamp">The timestamp of the operation result</param>
/// <param name="TimeSource">The source of timestamp</param>
/// <param name="Quality">The quality of the value</param>
/// <param name="Reason">Additional information about the value quality</param>
/// <param name="ReadResult">Read operation result code</param>
public sealed record ReadQRResult(
    CommunicationResult CommResult,
    ParamId ParamId,
    object Value,
    DateTimeOffset Timestamp,
    TimeSource TimeSource,
    ValueQuality Quality,
    ValueReason Reason,
    ReadQRResultCode ReadResult = ReadQRResultCode.Success)
    : ResultBase(CommResult);
