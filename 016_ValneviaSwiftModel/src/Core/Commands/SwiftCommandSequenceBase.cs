using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Commands
{
    /// <summary>
    /// A chain of commands that reports itself as one command and is cancelled as a whole.
    /// </summary>
    internal abstract class SwiftCommandSequenceBase : ISwiftCommand
    {
        public abstract int Id { get; }

        public abstract VELRENIA.Model.DLMS.CommandSerializer.CommandType Type { get; }

        public abstract Device Device { get; }

        public abstract double Progress { get; }

        public abstract string Status { get; }

        public abstract CommandResult State { get; }

        /// <summary>Set by <see cref="Cancel"/>: no further command of the chain is started.</summary>
        protected bool IsCanceled { get; private set; }

        /// <summary>Stops the chain after its running command and asks the manager to cancel the chain's command.</summary>
        internal void Cancel(ICommandManager manager)
        {
            IsCanceled = true;
            manager.CancelCommand(Id);
        }
    }
}
