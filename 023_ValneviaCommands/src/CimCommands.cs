/*
 * Two argument-free commands that pass the id, target and queue through to Command and fix only
 * the CommandType, CIM_TurnTuOff or CIM_TurnTuOn.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class CimTurnOffCommand : Command
    {
        public CimTurnOffCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.CIM_TurnTuOff)
        {
        }
    }

    public sealed class CimTurnOnCommand : Command
    {
        public CimTurnOnCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.CIM_TurnTuOn)
        {
        }
    }
}
