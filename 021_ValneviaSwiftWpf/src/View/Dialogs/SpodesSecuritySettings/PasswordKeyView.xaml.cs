/*
 * Code-behind for a user control with no logic beyond loading its XAML-defined content.
 */
using System.Windows.Controls;
using System.Windows;

namespace Valnevia.Swift.Wpf.View.Dialogs.SpodesSecuritySettings
{
    /// <summary>
    /// Interaction logic for PasswordKeyView.xaml
    /// </summary>
    public partial class PasswordKeyView : UserControl
    {
        public PasswordKeyView()
        {
            // Builds the markup tree.
            InitializeComponent();
        }
    }
}
