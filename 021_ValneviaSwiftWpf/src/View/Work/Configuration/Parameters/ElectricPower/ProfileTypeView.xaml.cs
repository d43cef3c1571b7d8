/*
 * Code-behind that only loads this view's XAML markup through InitializeComponent; no logic.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.Configuration.Parameters.ElectricPower
{
    public partial class ProfileTypeView : UserControl
    {
        public ProfileTypeView()
        {
            InitializeComponent();
        }
    }
}
