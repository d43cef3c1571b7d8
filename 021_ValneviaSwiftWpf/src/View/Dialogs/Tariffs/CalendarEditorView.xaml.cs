/*
 * Code-behind for a user control that only loads its markup at construction and adds no state or
 * behaviour of its own.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.View.Dialogs.Tariffs
{
    /// <summary>
    /// Interaction logic for CalendarEditorView.xaml
    /// </summary>
    public partial class CalendarEditorView : UserControl
    {
        public CalendarEditorView()
        {
            this.InitializeComponent();
        }
    }
}
