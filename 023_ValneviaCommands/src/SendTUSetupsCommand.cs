/*
 * Argument-free command; the constructor only sets the type to SendTUSetups.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class SendTUSetupsCommand : Command
    {
        public SendTUSetupsCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.SendTUSetups)
        {
        }
    }
}
