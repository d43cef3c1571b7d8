/*
 * Builds a set command that writes the given parameter addresses to the device, and parses the
 * reply into per-parameter set results kept in Results.
 */
using System;
using System.Collections.Generic;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Grid;
using Valnevia.Services.CommandManager;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal class SwiftSetCommand : SwiftGetSetCommandBase
    {
        public SwiftSetCommand(IAddressSpace space, ICommandManager manager, Device device, Action<ISwiftCommand> stateHandler, IEnumerable<ParameterAddress> parameters) : base(space, manager, device, stateHandler, VELRENIA.Model.DLMS.CommandSerializer.CommandType.Set)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            // Serialized right away, so the addresses are enumerated once, here.
            FillCommandData(parameters);
        }

        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            errorMsg = string.Empty;
            var results = CommandSerializer.ReadSet(resultData);
            SetResults(results);
            // Parsed results go to Results; returning null leaves the command's overall result
            // unchanged.
            return null;
        }

        private void FillCommandData(IEnumerable<ParameterAddress> parameters)
        {
            // No time range: from and to are null for a plain set.
            var commandData = CommandSerializer.Write(Command.Id, Device, parameters, Type, null, null);
            SetCommandData(commandData);
        }
    }
}
