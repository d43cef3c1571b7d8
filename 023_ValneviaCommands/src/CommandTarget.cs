/*
 * Identifies what a command acts on by target id and command type; NoTarget is a shared instance
 * with an empty id and type None.
 */
using System;

namespace Valnevia.Commands
{
    public class CommandTarget
    {
        public static readonly CommandTarget NoTarget;
        
        static CommandTarget()
        {
            NoTarget = new CommandTarget(Guid.Empty, CommandType.None);
        }

        public CommandTarget(Guid targetId, CommandType type)
        {
            TargetId = targetId;
            Type = type;
        }

        public Guid TargetId { get; }
        public CommandType Type { get; }
        /// <summary>
        /// Either condition is enough: a real id with type None still counts as no target.
        /// </summary>
        public bool IsNoTarget => TargetId == Guid.Empty || Type == CommandType.None;
    }
}
