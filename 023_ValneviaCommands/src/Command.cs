/*
 * Abstract base of the concrete commands: adds an id, a settable queue id and policy id, and an
 * argument list to the target and type kept by CommandTarget.
 */
using Valnevia.Oscillograms;
using System;

namespace Valnevia.Commands
{
    public abstract class Command : CommandTarget
    {
        public Guid Id { get; }

        public Guid CommandQueueId { get; set; } = default;
        public CommandArgument[] Arguments { get; }
        
        public Guid ExecutionPolicyId { get; set; } = default;

        protected Command(Guid id, Guid targetId, Guid commandQueueId, CommandType type, params CommandArgument[] arguments) : base(targetId, type)
        {
            Id = id;
            CommandQueueId = commandQueueId;
            // An explicit null becomes an empty array, so Arguments is never null.
            Arguments = arguments ?? Array.Empty<CommandArgument>();
        }

    }
}
