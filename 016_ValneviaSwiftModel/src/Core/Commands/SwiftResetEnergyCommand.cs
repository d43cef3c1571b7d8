/*
 * Builds a set command that asks the device to reset its energy values; the payload depends only
 * on the command id and is compressed at construction.
 */
using System;
using Grid;
using Valnevia.Services.CommandManager;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal class SwiftResetEnergyCommand : SwiftCommand
    {
        public SwiftResetEnergyCommand(IAddressSpace space, ICommandManager manager, Device device, Action<ISwiftCommand> commandStateHandler) : base(device, VELRENIA.Model.DLMS.CommandSerializer.CommandType.Set, commandStateHandler, space, manager)
        {
            FillCommandData();
        }

        /// <summary>
        /// No reply content is checked, so the command's result is whatever it completes with.
        /// </summary>
        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            errorMsg = string.Empty;
            return null;
        }

        private void FillCommandData()
        {
            var commandData = CommandSerializer.ResetEnergy(Command.Id);
            SetCommandData(commandData);
        }
    }
}
