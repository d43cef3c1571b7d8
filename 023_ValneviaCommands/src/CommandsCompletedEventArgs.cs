/*
 * Event data carrying the results of finished commands; a call with no arguments gives an empty
 * array, while an explicit null array throws.
 */
using System;

namespace Valnevia.Commands
{
    public class CommandsCompletedEventArgs : EventArgs
    {
        public CommandsCompletedEventArgs(params CommandBaseResult[] completedCommands)
        {
            CompletedCommands = completedCommands ?? throw new ArgumentNullException(nameof(completedCommands));
        }

        public CommandBaseResult[] CompletedCommands { get; }
    }
}
