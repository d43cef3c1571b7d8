/*
 * Code-behind for a WPF user control whose layout is declared in its XAML.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters.Parameters2
{
    /// <summary>
    /// Interaction logic for TextBoxParameter2View.xaml
    /// </summary>
    public partial class TextBoxParameter2View : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the XAML-declared elements before the control is used.
        /// </summary>
        public TextBoxParameter2View()
        {
            InitializeComponent();
        }
    }
}
