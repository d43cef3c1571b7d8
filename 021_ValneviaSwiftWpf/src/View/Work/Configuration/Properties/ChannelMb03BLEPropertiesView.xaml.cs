/*
 * Code-behind for the Mb03 BLE channel properties view, whose constructor only loads its XAML
 * markup through InitializeComponent.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Properties
{
    /// <summary>
    /// Логика взаимодействия для ChannelMb03BLEPropertiesView.xaml
    /// </summary>
    public partial class ChannelMb03BLEPropertiesView
    {
        public ChannelMb03BLEPropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
