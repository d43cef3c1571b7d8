/*
 * Code-behind that only loads this view's XAML through InitializeComponent; no logic.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.Configuration.Parameters.Clock
{
    public partial class ClockView : UserControl
    {
        public ClockView()
        {
            InitializeComponent();
        }
    }
}
