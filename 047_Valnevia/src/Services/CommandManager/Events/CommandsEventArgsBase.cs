/*
 * Shared event data that holds a batch of command state snapshots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Commands;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;

namespace Valnevia.Services.CommandManager.Events;

public class CommandsEventArgsBase : EventArgs
{
    public CommandsEventArgsBase(IEnumerable<ObjectCommandState> commandsState)
    {
        // ToArray copies the sequence once, so the array stays fixed even if the source list
        // changes later.
        Commands = commandsState.ToArray();
    }

    public ObjectCommandState[] Commands { get; }
}
