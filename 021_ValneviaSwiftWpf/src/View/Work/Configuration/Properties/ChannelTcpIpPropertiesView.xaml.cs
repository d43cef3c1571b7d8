/*
 * Code-behind for the TCP/IP channel properties view; the constructor only calls
 * InitializeComponent to load its markup.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Properties
{
    /// <summary>
    /// Логика взаимодействия для ChannelTcpIpPropertiesView.xaml
    /// </summary>
    public partial class ChannelTcpIpPropertiesView
    {
        public ChannelTcpIpPropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
