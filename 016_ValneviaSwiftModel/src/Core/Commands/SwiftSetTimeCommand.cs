/*
 * Builds a set command whose payload is produced by CommandSerializer.SetTime from an optional
 * time and the device, and parses the reply into per-parameter results kept in Results.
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
    internal class SwiftSetTimeCommand : SwiftGetSetCommandBase
    {
        /// <summary>
        /// The time is passed through unchanged; a null value reaches the serializer as is.
        /// </summary>
        public SwiftSetTimeCommand(IAddressSpace _space, ICommandManager _commandManager, Device device, Action<ISwiftCommand> commandStateHandler, DateTime? time) : base(_space, _commandManager, device, commandStateHandler, VELRENIA.Model.DLMS.CommandSerializer.CommandType.Set)
        {
            FillCommandData(time);
        }

        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            errorMsg = string.Empty;
            var results = CommandSerializer.ReadSet(resultData);
            // Replaces Results; the command's own result is left as reported.
            SetResults(results);
            return null;
        }

        private void FillCommandData(DateTime? time)
        {
            var commandData = CommandSerializer.SetTime(Command.Id, Device, time);
            SetCommandData(commandData);
        }
    }
}
