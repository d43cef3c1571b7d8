/*
 * Events raised when command states change and when commands complete.
 */
using System;

namespace Valnevia.Commands
{
    public interface ICommandsEvents
    {
        event EventHandler<CommandsStatesEventArgs> CommandsStatesChanged;
        event EventHandler<CommandsCompletedEventArgs> CommandsCompleted;
    }
}
