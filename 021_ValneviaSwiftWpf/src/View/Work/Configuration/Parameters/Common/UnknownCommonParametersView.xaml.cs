/*
 * Code-behind that only loads this view's XAML markup through InitializeComponent and adds no
 * logic.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.Configuration.Parameters.Common
{
    public partial class UnknownCommonParametersView : UserControl
    {
        public UnknownCommonParametersView()
        {
            InitializeComponent();
        }
    }
}
