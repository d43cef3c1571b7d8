/*
 * Builds the group of one RS-485 port's seven integer settings. Each setting is wrapped as an
 * aggregated parameter through the base group's factory, so the group's selection, device lists
 * and read, write, default and undo actions cover all seven.
 */
using Valnevia.Swift.Model.Objects.Devices.Interfaces;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Interfaces
{
    /// <summary>
    /// The RS-485 port's HDLC setup (class 23) of the selected devices.
    /// </summary>
    public class RS485InterfaceViewModel : ParametersGroupViewModel
    {
        /// <summary>
        /// The commands and main view model are only handed to the base group.
        /// </summary>
        internal RS485InterfaceViewModel(RS485 rs485, CommandsViewModel commands, MainViewModel mainvm)
            : base(commands, mainvm)
        {
            // Set through the base property, which raises PropertyChanged for the heading.
            Name = Valnevia.Swift.Strings.Properties.Resources.RS485Interface;
            // Creation order is the order in which Parameters enumerates them. Each is created
            // while the group's device list is still empty, so it gets its devices only when
            // AddDevices is called later.
            CommSpeed = CreateAggregatedTypedParameter(rs485.CommSpeed);
            WindowSizeTransmit = CreateAggregatedTypedParameter(rs485.WindowSizeTransmit);
            WindowSizeReceive = CreateAggregatedTypedParameter(rs485.WindowSizeReceive);
            MaxInfoFieldLengthTransmit = CreateAggregatedTypedParameter(rs485.MaxInfoFieldLengthTransmit);
            MaxInfoFieldLengthReceive = CreateAggregatedTypedParameter(rs485.MaxInfoFieldLengthReceive);
            InterOctetTimeOut = CreateAggregatedTypedParameter(rs485.InterOctetTimeOut);
            InactivityTimeOut = CreateAggregatedTypedParameter(rs485.InactivityTimeOut);
        }

        public AggregatedTypedParameterViewModel<int> CommSpeed { get; }

        public AggregatedTypedParameterViewModel<int> WindowSizeTransmit { get; }

        public AggregatedTypedParameterViewModel<int> WindowSizeReceive { get; }

        public AggregatedTypedParameterViewModel<int> MaxInfoFieldLengthTransmit { get; }

        public AggregatedTypedParameterViewModel<int> MaxInfoFieldLengthReceive { get; }

        public AggregatedTypedParameterViewModel<int> InterOctetTimeOut { get; }

        public AggregatedTypedParameterViewModel<int> InactivityTimeOut { get; }
    }
}
