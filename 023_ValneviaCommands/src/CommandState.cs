/*
 * Immutable snapshot of one command's state, progress and text, with factories for common outcomes
 * and equality that compares all four fields.
 */
using System;

namespace Valnevia.Commands
{
    public class CommandState 
    {
        /// <summary>
        /// Progress is a fraction: the factories use 0 for a queued command and this value, 1, for
        /// finished ones.
        /// </summary>
        public const double CompletedPercent = 1;

        public CommandState(Guid commandId, CommandResult state, double progress, string textState = null)
        {
            CommandId = commandId;
            State = state;
            Progress = progress;
            // Null text becomes an empty string, so TextState is non-null and Equals can call
            // TextState.Equals directly.
            TextState = textState ?? string.Empty;
        }

        public static CommandState CreateFailed(Guid commandId, string errorMessage)
        {
            // The error message becomes TextState; a null message ends up as an empty string.
            return new(commandId, CommandResult.Failed, CommandState.CompletedPercent, errorMessage);
        }

        public static CommandState CreateCanceled(Guid commandId)
        {
            return new(commandId, CommandResult.Canceled, CommandState.CompletedPercent);
        }

        public static CommandState CreateQueued(Guid commandId)
        {
            return new(commandId, CommandResult.Queued, 0);
        }

        public static CommandState CreateUnsupported(Guid commandId)
        {
            return new(commandId, CommandResult.Unsupported, CommandState.CompletedPercent);
        }

        public override bool Equals(object obj)
        {
            // The same reference returns true before the field comparison.
            if (obj == this) return true;

            if (obj is CommandState state)
            {
                return CommandId.Equals(state.CommandId)
                    && Progress.Equals(state.Progress)
                    && TextState.Equals(state.TextState)
                    && State.Equals(state.State);
            }

            return false;
        }

        public Guid CommandId { get; }
        public double Progress { get; }
        public string TextState { get; }
        public CommandResult State { get; }
    }
}
