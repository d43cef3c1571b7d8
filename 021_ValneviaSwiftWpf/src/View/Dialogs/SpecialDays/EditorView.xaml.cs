/*
 * Code-behind for a user control defined entirely in its XAML markup.
 */
using System.Windows.Controls;
using System.Windows;

namespace Valnevia.Swift.Wpf.View.Dialogs.SpecialDays
{
    /// <summary>
    /// Interaction logic for EditorView.xaml
    /// </summary>
    public partial class EditorView : UserControl
    {
        public EditorView()
        {
            // Builds the markup-defined content.
            InitializeComponent();
        }
    }
}
