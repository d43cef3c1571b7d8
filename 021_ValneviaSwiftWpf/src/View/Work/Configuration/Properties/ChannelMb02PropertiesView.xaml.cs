/*
 * Code-behind for the Mb02 channel properties view; the constructor only calls InitializeComponent
 * to load its markup.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Properties
{
    /// <summary>
    /// Логика взаимодействия для ChannelMb02PropertiesView.xaml
    /// </summary>
    public partial class ChannelMb02PropertiesView
    {
        public ChannelMb02PropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
