/*
 * Code-behind for a WPF user control that gets its XAML-defined content when constructed.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters
{
    /// <summary>
    /// Interaction logic for ChannelParametersView.xaml
    /// </summary>
    public partial class ChannelParametersView : UserControl
    {
        /// <summary>
        /// InitializeComponent, generated from the XAML, builds the element tree, so named elements
        /// exist only after it returns.
        /// </summary>
        public ChannelParametersView()
        {
            InitializeComponent();
        }
    }
}
