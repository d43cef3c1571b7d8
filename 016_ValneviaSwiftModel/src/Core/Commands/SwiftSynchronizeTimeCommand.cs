/*
 * Builds a correct-time command whose payload holds only the command id, and fails the command
 * when the reply reports a nonzero result.
 */
using System;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Grid;
using Valnevia.Services.CommandManager;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Core.Commands.Results;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal class SwiftSynchronizeTimeCommand : SwiftCommand
    {
        public SwiftSynchronizeTimeCommand(IAddressSpace space, ICommandManager manager, Device device, Action<ISwiftCommand> stateHandler) : base(device, VELRENIA.Model.DLMS.CommandSerializer.CommandType.CorrectTime, stateHandler, space, manager)
        {
            // Id is available here because the base constructor has already created the object
            // command.
            SetCommandData(CommandSerializer.CorrectTime(Id));
        }

        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            CommandSerializer.ReadCorrectTime(resultData, out int result, out errorMsg);
            // The message read from the reply is returned together with the Error result.
            if (result != 0)
            {
                return CommandResult.Error;
            }
            return null;
        }
    }
}
