/*
 * Code-behind for the TCP/IP channel configuration view; the constructor only calls
 * InitializeComponent to load its markup.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Channel
{
    /// <summary>
    /// Логика взаимодействия для ChannelTcpIpConfigrationView.xaml
    /// </summary>
    public partial class ChannelTcpIpConfigrationView
    {
        public ChannelTcpIpConfigrationView()
        {
            this.InitializeComponent();
        }
    }
}
