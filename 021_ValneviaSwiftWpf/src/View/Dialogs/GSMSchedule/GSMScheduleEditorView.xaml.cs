using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.GSMSchedule;

/// <summary>
/// Interaction logic for GSMScheduleEditorView.xaml
/// </summary>
public partial class GSMScheduleEditorView : UserControl
{
    public GSMScheduleEditorView()
    {
        // Only loads the XAML.
        InitializeComponent();
    }
}
