/*
 * Holds target ids, command types and states to filter commands by; null lists become empty
 * arrays, and All is the instance with every list empty.
 */
using System;

namespace Valnevia.Commands
{
    public class CommandsFilter
    {
        public static readonly CommandsFilter All;

        static CommandsFilter()
        {
            All = new CommandsFilter();
        }

        public CommandsFilter(Guid[] targetIds = null, CommandType[] types = null, CommandResult[] states = null)
        {
            TargetIds = targetIds ?? Array.Empty<Guid>();
            Types = types ?? Array.Empty<CommandType>();
            States = states ?? Array.Empty<CommandResult>();
        }

        public Guid[] TargetIds { get; }

        public CommandType[] Types { get; }

        public CommandResult[] States { get; }
    }
}
