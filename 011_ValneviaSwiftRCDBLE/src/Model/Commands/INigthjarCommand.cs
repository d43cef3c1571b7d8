/*
 * Observable read or write command for one device, with progress, message and state, a Changed
 * event, its own cancellation source, and a CompleteTask that yields a CommandState.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Swift.RCD.BLE.Model.Commands;

public interface INigthjarCommand 
{
    event EventHandler<INigthjarCommand>? Changed;

    int CommandId { get; }

   
    DeviceIdenity DeviceId { get; }
    CommandType Type { get; }
    CancellationTokenSource CancellationTokenSource { get; }
    double Progress { get; }
    string Message { get; }
    bool IsComplete { get; }
    CommandState State { get; }
    Task<CommandState> CompleteTask { get; }
    Dp01Config Config { get; }
   

}
