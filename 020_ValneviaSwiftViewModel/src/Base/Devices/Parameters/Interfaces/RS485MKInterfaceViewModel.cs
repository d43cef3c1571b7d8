/*
 * Extends the RS485 interface view model with an editable serial configuration built from the
 * RS485MK device's Config parameter. It hides the base Config with the richer RS485ConfigViewModel
 * and cleans it up after the base.
 */
using Valnevia.Swift.Model.Objects.Devices.Interfaces;
using Valnevia.Swift.ViewModel.Command;


namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Interfaces
{
    public class RS485MKInterfaceViewModel : RS485InterfaceViewModel
    {
        internal RS485MKInterfaceViewModel(RS485MK rs485,
            CommandsViewModel commands, MainViewModel mainvm)
            : base(rs485, commands, mainvm)
        {
            Config = new RS485ConfigViewModel(CreateAggregatedEncodedParameter<int, RS485Config>(rs485.Config, Valnevia.Swift.Strings.Properties.Resources.RS485DataConfig));
        }

        public new RS485ConfigViewModel Config { get; }


        public override void Cleanup()
        {
            base.Cleanup();
            Config.Cleanup();
        }
    }
}
