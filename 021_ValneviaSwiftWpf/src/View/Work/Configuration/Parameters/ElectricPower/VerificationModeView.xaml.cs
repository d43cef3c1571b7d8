/*
 * Code-behind that only loads this view's XAML markup through InitializeComponent and adds no
 * logic.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.Configuration.Parameters.ElectricPower
{
    public partial class VerificationModeView : UserControl
    {
        public VerificationModeView()
        {
            InitializeComponent();
        }
    }
}
