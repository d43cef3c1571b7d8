/*
 * Argument-free command; the constructor only sets the type to SendTISetups.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class SendTISetupsCommand : Command
    {
        public SendTISetupsCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.SendTISetups)
        {
        }
    }
}
