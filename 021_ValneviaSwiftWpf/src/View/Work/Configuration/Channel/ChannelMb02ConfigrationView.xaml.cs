/*
 * Code-behind for the Mb02 channel configuration view; the constructor only calls
 * InitializeComponent to load its markup.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Channel
{
    /// <summary>
    /// Логика взаимодействия для ChannelMb02ConfigrationView.xaml
    /// </summary>
    public partial class ChannelMb02ConfigrationView
    {
        public ChannelMb02ConfigrationView()
        {
            this.InitializeComponent();
        }
    }
}
