/*
 * Argument-free command; the constructor only sets the type to SendTSSetups.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class SendTSSetupsCommand : Command
    {
        public SendTSSetupsCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.SendTSSetups)
        {
        }
    }
}
