/*
 * Code-behind for the serial channel configuration view, whose constructor only loads its XAML
 * markup through InitializeComponent.
 */
namespace Valnevia.Swift.Wpf.View.Work.Configuration.Channel
{
    /// <summary>
    /// Логика взаимодействия для ChannelSerialConfigrationView.xaml
    /// </summary>
    public partial class ChannelSerialConfigrationView
    {

        public ChannelSerialConfigrationView()
        {
            this.InitializeComponent();
        }
    }
}
