/*
 * QueryEventsLogByInterval command carrying Begin and End arguments for the requested range.
 */
using Valnevia.Data.Strings.Properties;
using System;

namespace Valnevia.Commands
{
    public sealed class QueryEventLogsByIntervalCommand : Command
    {
        public QueryEventLogsByIntervalCommand(Guid id, Guid targetId, Guid commandQueueId, DateTimeOffset from, DateTimeOffset to) :
            base(id, targetId, commandQueueId, CommandType.QueryEventsLogByInterval, CreateArguments(from, to))
        {
        }

        static CommandArgument[] CreateArguments(DateTimeOffset from, DateTimeOffset to)
        {
            // Checked while the base-constructor arguments are evaluated, so a from that is equal
            // to or after to throws ArgumentException before a Command exists.
            if (from >= to) throw new ArgumentException(Resources.BeginMustBeLessThanEnd, nameof(from));

            return new[]
            {
                new CommandArgument(CommandArgumentType.Begin, from),
				new CommandArgument(CommandArgumentType.End, to)
			};
        }
    }
}
