/*
 * Argument-free command; the constructor only fixes the type to InitializeQuery.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class InitializeQueryCommand : Command
    {
        public InitializeQueryCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.InitializeQuery)
        {
        }
    }
}
