/*
 * Argument-free command; the constructor only sets the type to SendSystemTime.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class SendSystemTimeCommand : Command
    {
        public SendSystemTimeCommand(Guid id, Guid targetId, Guid commandQueueId) : 
            base(id, targetId, commandQueueId, CommandType.SendSystemTime)
        {
        }
    }
}
