/*
 * Code-behind for the Mb03 ZigBee channel properties view, whose constructor only loads its XAML
 * markup through InitializeComponent.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Channel
{
    /// <summary>
    /// Логика взаимодействия для ChannelMb03ZigBeePropertiesView.xaml
    /// </summary>
    public partial class ChannelMb03ZigBeePropertiesView
    {
        public ChannelMb03ZigBeePropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
