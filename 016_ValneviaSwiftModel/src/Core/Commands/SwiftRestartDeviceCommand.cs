/*
 * Builds a set command that asks the device to restart; the payload carries only the command id
 * and is compressed at construction.
 */
using System;
using Grid;
using Valnevia.Services.CommandManager;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal class SwiftRestartDeviceCommand : SwiftCommand
    {
        public SwiftRestartDeviceCommand(IAddressSpace space, ICommandManager manager, Device device, Action<ISwiftCommand> commandStateHandler) : base(device, VELRENIA.Model.DLMS.CommandSerializer.CommandType.Set, commandStateHandler, space, manager)
        {
            FillCommandData();            
        }

        /// <summary>
        /// The reply body is ignored; returning null keeps the result the command completed with,
        /// whatever it was.
        /// </summary>
        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            errorMsg = string.Empty;
            return null;
        }

        private void FillCommandData()
        {
            var commandData = CommandSerializer.RestartDevice(Command.Id);
            SetCommandData(commandData);
        }
    }
}
