using Valnevia.Swift.Model.Objects.Channels;

namespace Valnevia.Swift.ViewModel.Base.Property.Channel
{
    /// <summary>
    /// Settings of a TCP/IP channel: address, port, mode and the channel's timeouts.
    /// </summary>
    public class TcpIpPropertyViewModel : ChannelPropertyViewModel
    {
        internal TcpIpPropertyViewModel(TcpIpChannel channel) : base(channel)
        {
            IpAddress = new PropertyViewModel<string>(channel.IpAddress);
            Port = new PropertyViewModel<int>(channel.Port);
            Mode = new PropertyViewModel<TcpMode>(channel.Mode);
        }

        public PropertyViewModel<string> IpAddress { get; }

        public PropertyViewModel<int> Port { get; }

        public PropertyViewModel<TcpMode> Mode { get; }
    }
}
