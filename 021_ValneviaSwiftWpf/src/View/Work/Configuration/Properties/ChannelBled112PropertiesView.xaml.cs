/*
 * Code-behind that only loads this view's XAML markup through InitializeComponent and adds no
 * logic.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.Configuration.Properties
{
    public partial class ChannelBled112PropertiesView : UserControl
    {
        public ChannelBled112PropertiesView()
        {
            InitializeComponent();
        }
    }
}
