/*
 * TurnOnTelecontrolMode command carrying the turn-off timeout as a CommandTimeout argument in
 * whole seconds.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class TurnOnTelecontrolModeCommand : Command
    {
        public TurnOnTelecontrolModeCommand(Guid id, Guid targetId, Guid commandQueueId, TimeSpan turnOffTimeout) : 
            base(id, targetId, commandQueueId, CommandType.TurnOnTelecontrolMode, CreateArguments(turnOffTimeout))
        {
        }

        static CommandArgument[] CreateArguments(TimeSpan turnOffTimeout)
        {
            // Convert.ToInt32 rounds half to even, so 90.5 s becomes 90 and 91.5 s becomes 92;
            // values beyond the int range throw OverflowException.
            return new[]
            {
                new CommandArgument(CommandArgumentType.CommandTimeout, Convert.ToInt32(turnOffTimeout.TotalSeconds))
            };
        }
    }
}
