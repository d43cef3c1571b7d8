/*
 * Code-behind that only loads this view's XAML markup through InitializeComponent and adds no
 * logic.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.Configuration.Parameters.Authorization
{
    public partial class IecUspdAuthorizationParamView : UserControl
    {
        public IecUspdAuthorizationParamView()
        {
            InitializeComponent();
        }
    }
}
