/*
 * Code-behind that only loads the control's XAML markup in its constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.Iec;

public partial class DIPollingListEditorView : UserControl
{
    public DIPollingListEditorView()
    {
        InitializeComponent();
    }
}
