/*
 * Argument-free command whose type is SyncTime, code 700011.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class TimeSyncCommand : Command
    {
        public TimeSyncCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.SyncTime)
        {
        }
    }
}
