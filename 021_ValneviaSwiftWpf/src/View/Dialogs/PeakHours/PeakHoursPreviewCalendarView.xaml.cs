/*
 * Disables clicks on the buttons returned by Helpers.UIHelper.FindLogicalChildren when the
 * workdays view is in preview mode, using the flag's value at construction.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.PeakHours;

/// <summary>
/// Логика взаимодействия для PeakHoursPreviewCalendarView.xaml
/// </summary>
public partial class PeakHoursPreviewCalendarView : UserControl
{
    public PeakHoursPreviewCalendarView()
    {
        InitializeComponent();

        var isPreviewMode = WorkDays.PreviewMode;
        foreach (var item in Helpers.UIHelper.FindLogicalChildren<Button>(this))
        {
            item.IsHitTestVisible = !isPreviewMode;
        }
    }
}
