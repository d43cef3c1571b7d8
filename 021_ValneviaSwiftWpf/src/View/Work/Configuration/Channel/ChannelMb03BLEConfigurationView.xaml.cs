/*
 * Code-behind for the Mb03 BLE channel configuration view, whose constructor only loads its XAML
 * markup through InitializeComponent.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Channel
{
    /// <summary>
    /// Логика взаимодействия для ChannelMb03BLEConfigurationView.xaml
    /// </summary>
    public partial class ChannelMb03BLEConfigurationView
    {
        public ChannelMb03BLEConfigurationView()
        {
            this.InitializeComponent();
        }
    }
}
