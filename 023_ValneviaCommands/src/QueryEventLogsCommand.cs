/*
 * Argument-free command; the constructor only fixes the type to QueryEventsLog.
 */
using System;

namespace Valnevia.Commands
{
    public sealed class QueryEventLogsCommand : Command
    {
        public QueryEventLogsCommand(Guid id, Guid targetId, Guid commandQueueId) :
            base(id, targetId, commandQueueId, CommandType.QueryEventsLog)
        {
        }
    }
}
