/*
 * Code-behind for the serial channel properties view; the constructor only calls
 * InitializeComponent to load its markup.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Properties
{
    /// <summary>
    /// Логика взаимодействия для ChannelSerialPropertiesView.xaml
    /// </summary>
    public partial class ChannelSerialPropertiesView
    {
        public ChannelSerialPropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
