using System;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Grid;
using Valnevia.Services.CommandManager;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Core.Commands.Results;

namespace Valnevia.Swift.Model.Core.Commands
{
    /// <summary>
    /// Builds a firmware update command that carries the image bytes for one module, and turns a
    /// nonzero result read from the reply into an error.
    /// </summary>
    internal class SwiftUpdateFirmwareCommand : SwiftCommand
    {
        public SwiftUpdateFirmwareCommand(IAddressSpace space, ICommandManager manager, Device device, Action<ISwiftCommand> commandStateHandler, byte[] firmware, Module module) : base(device, VELRENIA.Model.DLMS.CommandSerializer.CommandType.UpdateFirmware, commandStateHandler, space, manager)
        {
            // The image is serialized with the id, then gzip-compressed by SetCommandData like any
            // other payload.
            SetCommandData(CommandSerializer.UpdateFirmware(Id, firmware, module));
        }

        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            errorMsg = string.Empty;
            CommandSerializer.ReadImage(resultData, out int result, out errorMsg);
            // Zero means success; any other value fails the command with the reply's message.
            if (result != 0)
            {
                return CommandResult.Error;
            }
            return null;
        }
    }
}
