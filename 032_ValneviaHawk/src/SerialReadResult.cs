namespace Valnevia.Hawk;

/// <summary>
/// Result record for read serial number operation
/// </summary>
/// <param name="CommResult">Communication result</param>
/// <param name="SerialNumber">Serial number</param>
public sealed record SerialReadResult(
    CommunicationResult CommResult,
    string SerialNumber)
    : ResultBase(CommResult);
