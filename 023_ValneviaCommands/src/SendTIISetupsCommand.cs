/*
 * Argument-free command; the constructor only sets the type to SendTIISetups.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class SendTIISetupsCommand : Command
    {
        public SendTIISetupsCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.SendTIISetups)
        {
        }
    }
}
