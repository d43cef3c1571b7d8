using System;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Commands
{
    /// <summary>
    /// Opens a configuration session with the device: a command without data that the executor
    /// runs before the device's parameter commands.
    /// </summary>
    internal class SwiftStartConfigSessionCommand
    {
        private readonly ICommandManager _manager;

        public SwiftStartConfigSessionCommand(IAddressSpace space, ICommandManager manager, Device device)
        {
            if (space == null)
                throw new ArgumentNullException(nameof(space));
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
            Command = ObjectCommandFactory.Create(space, device.Agent, Valnevia.Commands.CommandType.StartConfigSession);
        }

        internal IObjectCommand Command { get; }

        internal void Run() => _manager.PushCommand(Command);
    }
}
