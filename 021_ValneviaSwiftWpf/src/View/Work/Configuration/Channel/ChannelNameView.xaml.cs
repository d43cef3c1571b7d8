namespace Valnevia.Swift.Wpf.View.Work.Configuration.Channel
{
    /// <summary>
    /// Логика взаимодействия для ChannelNameView.xaml
    /// </summary>
    public partial class ChannelNameView
    {
        /// <summary>
        /// Loads the XAML layout; the view has no code-behind logic beyond this.
        /// </summary>
        public ChannelNameView()
        {
            this.InitializeComponent();
        }
    }
}
