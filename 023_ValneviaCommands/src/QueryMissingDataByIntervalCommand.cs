/*
 * Builds the same four arguments with the same checks by calling
 * QueryByIntervalCommand.CreateArguments, under the type QueryMissingDataByInterval, so bad ranges
 * and unmapped intervals throw the same exceptions.
 */
using Valnevia.Data.Measures;
using System;

namespace Valnevia.Commands
{
    public sealed class QueryMissingDataByIntervalCommand : Command
    {
        public QueryMissingDataByIntervalCommand(Guid id, Guid targetId, Guid commandQueueId, DateTimeOffset from, DateTimeOffset to, IntervalType interval, Phase phase) :
            base(id, targetId, commandQueueId, CommandType.QueryMissingDataByInterval, 
                QueryByIntervalCommand.CreateArguments(from, to, interval, phase))
        {
        }
    }
}
