/*
 * Command state that also records a ResultType; subclasses choose the kind and pass the command
 * id, state, progress and text on to CommandState.
 */
using System;

namespace Valnevia.Commands
{
    public abstract class CommandBaseResult : CommandState
    {
        public ResultType ResultType { get; }

        protected CommandBaseResult(ResultType resultType, Guid commandId, CommandResult state, double progress, string textState = null) :
            base(commandId, state, progress, textState)
        {
            ResultType = resultType;
        }
    }
}
