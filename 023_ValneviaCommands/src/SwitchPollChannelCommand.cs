/*
 * SwitchPollChannel command carrying one PollChannel argument; the channel is stored as its int
 * value, so readers of the argument get an int and not a PollChannel.
 */
using Valnevia.Data;
using System;

namespace Valnevia.Commands
{
    public sealed class SwitchPollChannelCommand : Command
    {
        public SwitchPollChannelCommand(Guid id, Guid targetId, Guid commandQueueId, 
            PollChannel pollChannel) : 
            base(id, targetId, commandQueueId, CommandType.SwitchPollChannel, CreateArguments(pollChannel))
        {
        }

        static CommandArgument[] CreateArguments(PollChannel pollChannel)
        {
            return new[]
            {
                new CommandArgument(CommandArgumentType.PollChannel, (int)pollChannel),
            };
        }
    }
}
