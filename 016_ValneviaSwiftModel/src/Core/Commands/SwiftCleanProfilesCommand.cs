/*
 * Builds an action command that asks the device to clean the given profiles, and turns the reply
 * into an error when the action reports a nonzero result. The profile addresses are copied to an
 * array and serialized with the command id once, at construction.
 */
using Grid;
using Valnevia.Services.CommandManager;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal class SwiftCleanProfilesCommand : SwiftCommand
    {
        private readonly ParameterAddress[] _profiles;

        public SwiftCleanProfilesCommand(IAddressSpace space, ICommandManager manager, Device device, IEnumerable<ParameterAddress> profiles, Action<ISwiftCommand> commandStateHandler) : base(device, VELRENIA.Model.DLMS.CommandSerializer.CommandType.Action, commandStateHandler, space, manager)
        {
            if (profiles == null)
            {
                throw new ArgumentNullException("profiles");
            }
            // Copied before FillCommandData runs, so later changes to the caller's sequence don't
            // alter what is sent.
            _profiles = profiles.ToArray();
            FillCommandData();
        }

        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            errorMsg = string.Empty;
            CommandSerializer.ReadAction(resultData, out int result, out errorMsg);
            // Zero means success; returning null leaves the command's own result unchanged.
            if (result != 0)
            {
                return CommandResult.Error;
            }
            return null;
        }

        private void FillCommandData()
        {
            var commandData = CommandSerializer.CleanProfiles(Command.Id, Device, _profiles);
            SetCommandData(commandData);
        }
    }
}
