namespace Valnevia.Swift.ViewModel.Base.Property.Channel
{
    /// <summary>
    /// Settings every channel has: name, state and timeouts.
    /// </summary>
    public class ChannelPropertyViewModel : PropertyGroupViewModel
    {
        internal ChannelPropertyViewModel(Model.Objects.Channel channel) : base(channel.Name)
        {
            Enabled = new PropertyViewModel<bool>(channel.Enabled);
            AnswerTimeout = new PropertyViewModel<int>(channel.AnswerTimeout);
            RepeatCount = new PropertyViewModel<int>(channel.RepeatCount);
            DeviceSwitchTimeout = new PropertyViewModel<int>(channel.DeviceSwitchTimeout);
        }

        public PropertyViewModel<bool> Enabled { get; }

        public PropertyViewModel<int> AnswerTimeout { get; }

        public PropertyViewModel<int> RepeatCount { get; }

        public PropertyViewModel<int> DeviceSwitchTimeout { get; }
    }
}
