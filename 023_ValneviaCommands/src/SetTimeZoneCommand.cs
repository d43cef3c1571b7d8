/*
 * SetTimeZone command carrying one TimeZone argument that holds the integer offset.
 */
using Valnevia.Data.Strings.Properties;
using System;

namespace Valnevia.Commands
{
    public sealed class SetTimeZoneCommand : Command
    {
        public SetTimeZoneCommand(Guid id, Guid targetId, Guid commandQueueId, int timeZone) :
            base(id, targetId, commandQueueId, CommandType.SetTimeZone, CreateArguments(timeZone))
        {
        }

        static CommandArgument[] CreateArguments(int timeZone)
        {
            // The bounds are inclusive: -12 and 12 are accepted, while 13 or -13 throws
            // ArgumentOutOfRangeException before the base constructor runs.
            if (timeZone < -12 || timeZone > 12)
                throw new ArgumentOutOfRangeException(nameof(timeZone), string.Format(Resources.ParameterValueMustBeInRange, Resources.TimeZone, -12, 12));

            return new[]
            {
                new CommandArgument(CommandArgumentType.TimeZone, timeZone),
            };
        }
    }
}
