/*
 * Code-behind for a user control whose constructor loads its markup; it keeps no state and defines
 * no handlers of its own.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.View.Dialogs.WhiteList
{
    /// <summary>
    /// Interaction logic for EditorView.xaml
    /// </summary>
    public partial class EditorView : UserControl
    {
        public EditorView()
        {
            this.InitializeComponent();
        }
    }
}
