/*
 * Command of type GetOscByTime carrying two arguments built before the base constructor runs: a
 * Timestamp holding the DateTimeOffset and an OscillogramType holding the enum cast to int.
 */
using Valnevia.Oscillograms;
using System;

namespace Valnevia.Commands
{
    public sealed class GetOscCommand : Command
    {
        public GetOscCommand(Guid id, Guid targetId, Guid commandQueueId, DateTimeOffset timestamp, OscillogramType type) : 
            base(id, targetId, commandQueueId, CommandType.GetOscByTime, CreateArguments(timestamp, type))
        {
        }

        static CommandArgument[] CreateArguments(DateTimeOffset timestamp, OscillogramType type)
        {
            return new CommandArgument[]
            {
                new CommandArgument(CommandArgumentType.Timestamp, timestamp),
                new CommandArgument(CommandArgumentType.OscillogramType, (int)type),
            };
        }
    }
}
