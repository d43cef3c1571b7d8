/*
 * Builds the property panel for a TCP/IP channel by creating a TcpIpPropertyViewModel for it and
 * registering it as a property group of the work item. CommonProperty gives typed access to that
 * same group.
 */
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.ViewModel.Base.Property.Channel;

namespace Valnevia.Swift.ViewModel.Base.Channels
{
    /// <summary>
    /// Представление tcp канала.
    /// </summary>
    public class TcpIpChannelViewModel : ChannelWorkItemViewModel
    {
        /// <summary>
        /// Конструктор.
        /// </summary>   
        internal TcpIpChannelViewModel(TcpIpChannel channel)
        {
            CommonProperty = new TcpIpPropertyViewModel(channel);
            GroupsProperty.Add(CommonProperty);
        }

        /// <summary>
        /// Свойство.
        /// </summary>
        public TcpIpPropertyViewModel CommonProperty { get; private set; }
    }
}
