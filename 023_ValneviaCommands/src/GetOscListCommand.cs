/*
 * GetOscList command carrying a Begin argument and an End argument for the time range.
 */
using Valnevia.Data.Strings.Properties;
using System;

namespace Valnevia.Commands
{
    public sealed class GetOscListCommand : Command
    {
        public GetOscListCommand(Guid id, Guid targetId, Guid commandQueueId, DateTimeOffset from, DateTimeOffset to) :
            base(id, targetId, commandQueueId, CommandType.GetOscList, CreateArguments(from, to))
        {
        }

        static CommandArgument[] CreateArguments(DateTimeOffset from, DateTimeOffset to)
        {
            // Runs while the base-constructor arguments are evaluated, so an empty or reversed
            // range, such as from equal to to, throws before any Command is built.
            if (from >= to) throw new ArgumentException(Resources.BeginMustBeLessThanEnd, nameof(from));

            return new CommandArgument[]
            {
                new CommandArgument(CommandArgumentType.Begin, from),
                new CommandArgument(CommandArgumentType.End, to)
            };
        }
    }
}
