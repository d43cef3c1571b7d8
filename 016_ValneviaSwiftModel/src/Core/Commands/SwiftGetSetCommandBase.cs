/*
 * Shared base for get and set style commands that keeps the per-parameter results of the latest
 * parsed reply. It starts with an empty array, so Results is never null before a reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Grid;
using Valnevia.Services.CommandManager;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Core.Commands.Results;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal abstract class SwiftGetSetCommandBase : SwiftCommand
    {
        private ParameterGetSetResult[] _results;

        public SwiftGetSetCommandBase(IAddressSpace space, ICommandManager manager, Device device, Action<ISwiftCommand> stateHandler, VELRENIA.Model.DLMS.CommandSerializer.CommandType type) : base(device, type, stateHandler, space, manager)
        {
            _results = new ParameterGetSetResult[0];
        }

        public IEnumerable<ParameterGetSetResult> Results => _results;

        protected void SetResults(IEnumerable<ParameterGetSetResult> results)
        {
            // Each call replaces the earlier results rather than adding to them.
            _results = results.ToArray();
        }
    }
}
