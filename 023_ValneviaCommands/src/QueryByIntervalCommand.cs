/*
 * QueryByInterval command whose four arguments, in the order Begin, End, AverInternal and Phase,
 * are built by CreateArguments, which QueryMissingDataByIntervalCommand reuses.
 */
using Valnevia.Data.Strings.Properties;
using Valnevia.Data.Measures;
using System;

namespace Valnevia.Commands
{
    public sealed class QueryByIntervalCommand : Command
    {
        public QueryByIntervalCommand(Guid id, Guid targetId, Guid commandQueueId, DateTimeOffset from, DateTimeOffset to, IntervalType interval, Phase phase) :
            base(id, targetId, commandQueueId, CommandType.QueryByInterval, CreateArguments(from, to, interval, phase))
        {
        }

        internal static CommandArgument[] CreateArguments(DateTimeOffset from, DateTimeOffset to, IntervalType interval, Phase phase)
        {
            // Rejects empty and reversed ranges before the base constructor runs; from equal to to
            // also throws.
            if (from >= to) throw new ArgumentException(Resources.BeginMustBeLessThanEnd, nameof(from));

            return new CommandArgument[]
            {
                new CommandArgument(CommandArgumentType.Begin, from),
                new CommandArgument(CommandArgumentType.End, to),
                new CommandArgument(CommandArgumentType.AverInternal, ToProfileType(interval)),
                new CommandArgument(CommandArgumentType.Phase, (int)phase),
            };
        }

        /// <summary>
        /// Maps Second to 0 (Profile1), Day to 2 and Month to 3; for example, IntervalType.Day
        /// yields 2.
        /// </summary>
        static int ToProfileType(IntervalType interval)
        {
            switch (interval)
            {
                case IntervalType.Second:
                    return (int)CommandProfileType.Profile1;
                case IntervalType.Day:
                    return (int)CommandProfileType.DayProfile;
                case IntervalType.Month:
                    return (int)CommandProfileType.MonthProfile;
                default:
                    // Any other interval throws NotSupportedException, and the exception comes out
                    // of both command constructors that use CreateArguments.
                    throw new NotSupportedException(string.Format(Resources.NotSupportedArgumentValue, nameof(interval), interval));
            }
        }
    }
}
