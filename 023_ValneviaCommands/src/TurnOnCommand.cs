/*
 * Argument-free command whose type is TurnItOn.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class TurnOnCommand : Command
    {
        public TurnOnCommand(Guid id, Guid targetId, Guid commandQueueId) : 
            base(id, targetId, commandQueueId, CommandType.TurnItOn)
        {
        }
    }
}
