/*
 * Builds an action command that tells the device to disconnect one relay module; the payload is
 * serialized with the command id and compressed at construction.
 */
using Grid;
using Valnevia.Services.CommandManager;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using System;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal class SwiftDisconnectRelayCommand : SwiftCommand
    {
        private readonly RelayModule _relay;

        public SwiftDisconnectRelayCommand(IAddressSpace space, ICommandManager manager, Device device, RelayModule relay, Action<ISwiftCommand> commandStateHandler) : base(device, VELRENIA.Model.DLMS.CommandSerializer.CommandType.Action, commandStateHandler, space, manager)
        {
            // Checked before FillCommandData, which serializes this relay.
            _relay = relay ?? throw new ArgumentNullException("relay");
            FillCommandData();
        }
        
        /// <summary>
        /// The reply content is not examined here; returning null keeps the result the command
        /// ended with.
        /// </summary>
        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            errorMsg = string.Empty;
            return null;
        }

        private void FillCommandData()
        {
            var commandData = CommandSerializer.DisconnectRelay(Command.Id, Device, _relay);
            SetCommandData(commandData);
        }
    }
}
