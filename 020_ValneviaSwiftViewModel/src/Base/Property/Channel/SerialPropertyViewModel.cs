using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.ViewModel.Base.Property.Channel
{
    /// <summary>
    /// Settings of a serial channel: port, speed, modem and the channel's timeouts.
    /// </summary>
    public class SerialPropertyViewModel : ChannelPropertyViewModel
    {
        internal SerialPropertyViewModel(SerialChannel channel) : base(channel)
        {
            SerialPortNumber = new PropertyViewModel<int>(channel.SerialPortNumber);
            BaudRate = new PropertyViewModel<int>(channel.BaudRate);
            AsyncMode = new PropertyViewModel<bool>(channel.AsyncMode);
            DtrControl = new PropertyViewModel<bool>(channel.DtrControl);
            IsRS485 = new PropertyViewModel<bool>(channel.IsRS485);
            Modem = new PropertyViewModel<bool>(channel.Modem);
            PhoneNumber = new PropertyViewModel<string>(channel.PhoneNumber);
            InitializationString = new PropertyViewModel<string>(channel.InitializationString);
            DisconnectTimeout = new PropertyViewModel<int>(channel.DisconnectTimeout);
        }

        public PropertyViewModel<int> SerialPortNumber { get; }

        public PropertyViewModel<int> BaudRate { get; }

        public PropertyViewModel<bool> AsyncMode { get; }

        public PropertyViewModel<bool> DtrControl { get; }

        public PropertyViewModel<bool> IsRS485 { get; }

        public PropertyViewModel<bool> Modem { get; }

        public PropertyViewModel<string> PhoneNumber { get; }

        public PropertyViewModel<string> InitializationString { get; }

        public PropertyViewModel<int> DisconnectTimeout { get; }
    }
}
