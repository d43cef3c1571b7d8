/*
 * Builds the property panel for a serial channel by creating a SerialPropertyViewModel for it and
 * registering it as a property group of the work item. CommonProperty gives typed access to that
 * same group.
 */
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.ViewModel.Base.Property.Channel;

namespace Valnevia.Swift.ViewModel.Base.Channels
{
    /// <summary>
    /// Представление последовательного канала.
    /// </summary>
    public class SerialChannelViewModel : ChannelWorkItemViewModel
    {
        /// <summary>
        /// Конструктор.
        /// </summary>   
        internal SerialChannelViewModel(SerialChannel channel)
        {
            CommonProperty = new SerialPropertyViewModel(channel);
            GroupsProperty.Add(CommonProperty);
        }

        /// <summary>
        /// Свойство.
        /// </summary>
        public SerialPropertyViewModel CommonProperty { get; private set; }
    }
}
