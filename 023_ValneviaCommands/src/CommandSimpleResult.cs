/*
 * Result of kind BaseCommandResult whose progress is fixed at 1, the same value as
 * CommandState.CompletedPercent.
 */
using System;

namespace Valnevia.Commands
{
    public class CommandSimpleResult : CommandBaseResult
    {
        public CommandSimpleResult(Guid commandId, CommandResult state, string textState = null)
            :base(ResultType.BaseCommandResult, commandId, state, 1, textState)
        {
        }
    }
}
