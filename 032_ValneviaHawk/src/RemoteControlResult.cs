using System;

namespace Valnevia.Hawk;

/// <summary>
/// Result record for writing binary value to output
/// </summary>
/// <param name="CommResult">Communication result</param>
/// <param name="OutputId">The unique process identifier of the output</param>
/// <param name="Timestamp">The timestamp of writing operation in the local system of the TMS</param>
/// <param name="ControlResult">Remote control operation result code</param>
public sealed record RemoteControlResult(
    CommunicationResult CommResult,
    ulong OutputId,
    DateTimeOffset Timestamp,
    RemoteControlResultCode ControlResult = RemoteControlResultCode.Success)
    : ResultBase(CommResult);
