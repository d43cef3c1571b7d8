/*
 * Event data for CommandsStateChanged, carrying a batch of snapshots taken when commands reported
 * state changes.
 */
using System.Collections.Generic;
using Valnevia.Commands;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;

namespace Valnevia.Services.CommandManager.Events;

public class CommandsStateChangedEventArgs : CommandsEventArgsBase
{
    public CommandsStateChangedEventArgs(IEnumerable<ObjectCommandState> commandsState) : base(commandsState)
    {
    }
}
