/*
 * Event data carrying command state snapshots; a call with no arguments gives an empty array,
 * while an explicit null array throws.
 */
using System;

namespace Valnevia.Commands
{
    public class CommandsStatesEventArgs : EventArgs
    {
        public CommandsStatesEventArgs(params CommandState[] commandsStates)
        {
            CommandsStates = commandsStates ?? throw new ArgumentNullException(nameof(commandsStates));
        }

        public CommandState[] CommandsStates { get; }
    }
}
