/*
 * Code-behind for the BLE WinRT channel configuration view, whose constructor only loads its XAML
 * markup through InitializeComponent.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Channel
{
    /// <summary>
    /// Логика взаимодействия для ChannelBleWinRTConfigurationView.xaml
    /// </summary>
    public partial class ChannelBleWinRTConfigurationView
    {
        public ChannelBleWinRTConfigurationView()
        {
            this.InitializeComponent();
        }
    }
}
