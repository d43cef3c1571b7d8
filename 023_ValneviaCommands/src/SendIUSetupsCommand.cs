/*
 * Argument-free command; the constructor only sets the type to SendIUSetups.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class SendIUSetupsCommand : Command
    {
        public SendIUSetupsCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.SendIUSetups)
        {
        }
    }
}
