/*
 * Code-behind for a user control that only loads its XAML; its behaviour comes from markup and
 * bindings.
 */
using System.Windows.Controls;
using Valnevia.Swift.RCD.BLE.ViewModel;

namespace Valnevia.Swift.RCD.BLE.View
{
    /// <summary>
    /// Interaction logic for RigthCommands.xaml
    /// </summary>
    public partial class RigthCommands : UserControl
    {
        public RigthCommands()
        {
            InitializeComponent();
        }
    }
}
