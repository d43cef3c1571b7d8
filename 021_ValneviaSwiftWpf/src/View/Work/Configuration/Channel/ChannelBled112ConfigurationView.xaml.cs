/*
 * Code-behind for the Bled112 channel configuration view, whose constructor only loads its XAML
 * markup through InitializeComponent.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Channel
{
    /// <summary>
    /// Логика взаимодействия для ChannelBled112ConfigurationView.xaml
    /// </summary>
    public partial class ChannelBled112ConfigurationView
    {
        public ChannelBled112ConfigurationView()
        {
            this.InitializeComponent();
        }
    }
}
