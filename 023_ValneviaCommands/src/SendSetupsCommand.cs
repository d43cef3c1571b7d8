/*
 * Argument-free command; the constructor only sets the type to SendSetups.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class SendSetupsCommand : Command
    {
        public SendSetupsCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.SendSetups)
        {
        }
    }
}
