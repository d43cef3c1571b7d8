/*
 * Argument-free command; the constructor only sets the type to SendCPSetups.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class SendCPSetupsCommand : Command
    {
        public SendCPSetupsCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.SendCPSetups)
        {
        }
    }
}
