namespace Valnevia.Hawk;

/// <summary>
///     Message envelope for a type of result that communicates with an ASCII-coded device
/// </summary>
/// <param name="Result"><see cref="SendResult.Result" /> for the command dialog sent to the device</param>
/// <param name="Timestamp"><see cref="SendResult.Timestamp" /> for the command dialog</param> 
public sealed record SendResult(ConnectionResult Result, DateTimeOffset Timestamp);
