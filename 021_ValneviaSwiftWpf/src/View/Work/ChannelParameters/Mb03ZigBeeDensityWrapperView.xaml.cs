/*
 * Code-behind for a WPF user control whose visible content all comes from its paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters
{
    /// <summary>
    /// Interaction logic for Mb03ZigBeeDensityWrapperView.xaml
    /// </summary>
    public partial class Mb03ZigBeeDensityWrapperView : UserControl
    {
        /// <summary>
        /// InitializeComponent is what loads the markup; without this call the control would render
        /// empty.
        /// </summary>
        public Mb03ZigBeeDensityWrapperView()
        {
            InitializeComponent();
        }
    }
}
