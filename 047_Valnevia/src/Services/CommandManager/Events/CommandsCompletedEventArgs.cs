/*
 * Event data for CommandsCompleted, carrying a batch of snapshots taken when commands completed.
 */
using System.Collections.Generic;
using Valnevia.Commands;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;

namespace Valnevia.Services.CommandManager.Events;

public class CommandsCompletedEventArgs : CommandsEventArgsBase
{
    public CommandsCompletedEventArgs(IEnumerable<ObjectCommandState> commandsState) : base(commandsState)
    {
    }
}
