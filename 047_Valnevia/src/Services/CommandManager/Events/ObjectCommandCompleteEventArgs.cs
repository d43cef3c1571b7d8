/*
 * Event data for one command's completion; the batching code tells it apart from state changes by
 * its type.
 */
using Valnevia.Services.CommandManager.Commands;

namespace Valnevia.Services.CommandManager.Events;

public class ObjectCommandCompleteEventArgs : ObjectCommandEventArgsBase
{
    public ObjectCommandCompleteEventArgs(IObjectCommand command) : base(command)
    {
    }
}
