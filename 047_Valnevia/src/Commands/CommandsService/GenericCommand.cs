/*
 * Command subclass that also records which execution policy to use and passes everything else to
 * the base constructor.
 */
using System;
using Valnevia.Commands;

namespace Valnevia.Commands.CommandsService;

public class GenericCommand : Command
{
    public GenericCommand(Guid id, Guid policyId, Guid targetId, Guid commandQueueId, CommandType type, params CommandArgument[] arguments)
        : base(id, targetId, commandQueueId, type, arguments)
    {
        ExecutionPolicyId = policyId;
    }
}
