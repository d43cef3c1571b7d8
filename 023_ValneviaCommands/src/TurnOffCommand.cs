/*
 * Argument-free command whose type is TurnItOff.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class TurnOffCommand : Command
    {
        public TurnOffCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.TurnItOff)
        {
        }
    }
}
