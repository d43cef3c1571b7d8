/*
 * Builds a device work item, not a meter one, from an MK01 template. It creates RS-485 and tunnel
 * groups from the template's parts and exposes both.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.Interfaces;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices
{
    /// <summary>
    /// Configuration of the MK01 concentrators.
    /// </summary>
    public class ValneviaMk01ViewModel : DeviceWorkItemViewModel
    {
        internal ValneviaMk01ViewModel(ValneviaMk01 template, CommandsViewModel commands, SharedCommands sharedCommands, MainViewModel mainvm)
            : base(template, commands, sharedCommands, mainvm)
        {
            RS485 = new RS485MKInterfaceViewModel(template.Interfaces.RS485, commands, mainvm);
            Tunnel = new TunnelViewModel(template.Tunnel, commands, mainvm);
            // Registers both groups with the base, only after both properties are assigned.
            AddGroups(RS485, Tunnel);
        }

        public RS485MKInterfaceViewModel RS485 { get; }

        public TunnelViewModel Tunnel { get; }
    }
}
