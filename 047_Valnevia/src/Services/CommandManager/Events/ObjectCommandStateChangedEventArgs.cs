/*
 * Event data for one command's state change, which the command manager queues as a state-change
 * notification.
 */
using Valnevia.Services.CommandManager.Commands;

namespace Valnevia.Services.CommandManager.Events;

public class ObjectCommandStateChangedEventArgs : ObjectCommandEventArgsBase
{
    public ObjectCommandStateChangedEventArgs(IObjectCommand command) : base(command)
    {
    }
}
