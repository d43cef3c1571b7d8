/*
 * Builds a selective get for the given parameter addresses, optionally limited to a time range,
 * and collects the records parsed from the reply into Results. One constructor sends the from and
 * to bounds. The other sends no range and records From and To as the widest DateTime values.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Thread.Utils;
using Common.Strings.Properties;
using Grid;
using Valnevia.Services.CommandManager;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Core.Commands.Results;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal class SwiftSelectiveGetCommand : SwiftCommand
    {
        private readonly List<ParameterSelectiveGetResult> _results;

        public SwiftSelectiveGetCommand(IAddressSpace space, ICommandManager manager, Device device, Action<ISwiftCommand> stateHandler, IEnumerable<ParameterAddress> parameters, DateTime from, DateTime to) : base(device, VELRENIA.Model.DLMS.CommandSerializer.CommandType.GetSelective, stateHandler, space, manager)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            // Equal bounds are accepted; only a from later than to throws.
            if (from > to)
            {
                throw new ArgumentException(string.Format(Resources.FromGreaterThenToErrorMessage, from, to));
            }
            
            // Unlike the get and set commands, results live in a list that each parsed reply adds
            // to.
            _results = new List<ParameterSelectiveGetResult>();
            From = from;
            To = to;
            FillCommandData(parameters, from, to);
        }

        public SwiftSelectiveGetCommand(IAddressSpace space, ICommandManager manager, Device device, Action<ISwiftCommand> stateHandler, IEnumerable<ParameterAddress> parameters) : base(device, VELRENIA.Model.DLMS.CommandSerializer.CommandType.GetSelective, stateHandler, space, manager)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            _results = new List<ParameterSelectiveGetResult>();
            // These only describe the request: the serializer receives null bounds, not these
            // values.
            From = DateTime.MinValue;
            To = DateTime.MaxValue;
            FillCommandData(parameters);
        }

        public DateTime From { get; private set; }

        public DateTime To { get; private set; }

        public IEnumerable<ParameterSelectiveGetResult> Results => _results;
        
        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            errorMsg = string.Empty;
            var results = CommandSerializer.ReadSelectiveGet(resultData);
            // Appended rather than replaced, so earlier entries in the list are kept.
            _results.AddRange(results);
            return null;
        }

        private void FillCommandData(IEnumerable<ParameterAddress> parameters, DateTime from, DateTime to)
        {
            // The bounds given to the constructor go into the payload alongside the command id and
            // the device.
            var commandData = CommandSerializer.Write(Command.Id, Device, parameters, Type, from, to);
            SetCommandData(commandData);
        }

        private void FillCommandData(IEnumerable<ParameterAddress> parameters)
        {
            // Same as the ranged overload, but with both bounds null.
            var commandData = CommandSerializer.Write(Command.Id, Device, parameters, Type, null, null);
            SetCommandData(commandData);
        }
    }
}
