/*
 * Argument-free command; the constructor only sets the type to SendTITSetups.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class SendTITSetupsCommand : Command
    {
        public SendTITSetupsCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.SendTITSetups)
        {
        }
    }
}
