/*
 * Queued command lifecycle: InQueue, connecting, polling, then success, error or cancel.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Commands;

public enum CommandState
{
    InQueue,
    ProcessingOpenConnection, 
    Polling,
    Success,
    Error,
    Canceled
}
