/*
 * Builds an action command that tells the device to reconnect one relay module, serializing the
 * payload with the command id and compressing it at construction.
 */
using Grid;
using Valnevia.Services.CommandManager;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using System;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal class SwiftReconnectRelayCommand : SwiftCommand
    {
        private readonly RelayModule _relay;

        public SwiftReconnectRelayCommand(IAddressSpace space, ICommandManager manager, Device device, RelayModule relay, Action<ISwiftCommand> commandStateHandler) : base(device, VELRENIA.Model.DLMS.CommandSerializer.CommandType.Action, commandStateHandler, space, manager)
        {
            // Must be set before FillCommandData, which reads it to build the payload.
            _relay = relay ?? throw new ArgumentNullException("relay");
            FillCommandData();
        }
        
        /// <summary>
        /// The reply is not parsed; returning null leaves the command's final result as reported by
        /// the command.
        /// </summary>
        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            errorMsg = string.Empty;
            return null;
        }

        private void FillCommandData()
        {
            var commandData = CommandSerializer.ReconnectRelay(Command.Id, Device, _relay);
            SetCommandData(commandData);
        }
    }
}
