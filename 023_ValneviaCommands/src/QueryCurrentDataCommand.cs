/*
 * Argument-free command whose only content is the QueryCurrentData type and the ids.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class QueryCurrentDataCommand : Command
    {
        public QueryCurrentDataCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.QueryCurrentData)
        {
        }
    }
}
