/*
 * Two argument-free commands that differ only in the CommandType they pass to Command: Ack for
 * AckCommand and CIM_Ack for CimAckCommand.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class AckCommand : Command
    {
        public AckCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.Ack)
        {
        }
    }

    public sealed class CimAckCommand : Command
    {
        public CimAckCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.CIM_Ack)
        {
        }
    }
}
