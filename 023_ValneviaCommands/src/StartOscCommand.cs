/*
 * StartOsc command carrying a single OscillogramType argument, stored as the enum's int value
 * rather than as the enum itself.
 */
using Valnevia.Oscillograms;
using System;

namespace Valnevia.Commands
{
    public sealed class StartOscCommand : Command
    {
        public StartOscCommand(Guid id, Guid targetId, Guid commandQueueId, OscillogramType type) : 
            base(id, targetId, commandQueueId, CommandType.StartOsc, CreateArguments(type))
        {
        }

        static CommandArgument[] CreateArguments(OscillogramType type)
        {
            return new[]
            {
                new CommandArgument(CommandArgumentType.OscillogramType, (int)type)
            };
        }
    }
}
