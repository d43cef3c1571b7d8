/*
 * Argument-free command; the constructor only fixes the type to TurnOffTelecontrolMode.
 */
using System;
namespace Valnevia.Commands
{
    public sealed class TurnOffTelecontrolModeCommand : Command
    {
        public TurnOffTelecontrolModeCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.TurnOffTelecontrolMode)
        {
        }
    }
}
