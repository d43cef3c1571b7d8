/*
 * Code-behind that only loads the control's XAML markup in its constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.GSMSchedule;

public partial class GSMScheduleRepoView : UserControl
{
    public GSMScheduleRepoView()
    {
        InitializeComponent();
    }
}
