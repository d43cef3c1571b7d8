/*
 * Code-behind whose constructor only builds the control from its XAML markup; all content and
 * behavior live there.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.GSMSchedule;

public partial class GSMScheduleListEditorPartView : UserControl
{
    public GSMScheduleListEditorPartView()
    {
        InitializeComponent();
    }
}
