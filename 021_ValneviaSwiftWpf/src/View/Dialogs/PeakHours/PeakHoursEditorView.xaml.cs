/*
 * Keeps at most one of the two day grids, workdays and weekend, holding a cell selection: when
 * either grid captures the mouse, the other grid's selection is cleared.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.PeakHours;

/// <summary>
/// Логика взаимодействия для PeakHoursEditorView.xaml
/// </summary>
public partial class PeakHoursEditorView : UserControl
{
    public PeakHoursEditorView()
    {
        InitializeComponent();

        // The named child views exist only after InitializeComponent, so the subscriptions must
        // come after it.
        WorkDays.daysDataGrid.GotMouseCapture += DaysDataGrid_GotMouseCapture;
        Weekend.daysDataGrid.GotMouseCapture += DaysDataGrid_GotMouseCapture;
    }

    private void DaysDataGrid_GotMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
    {
        DataGrid? grid = sender as DataGrid;
        DataGrid? other;
        if (grid is not null)
        {
            // Any other sender throws, so a newly added grid needs its own branch here.
            if (ReferenceEquals(grid, WorkDays.daysDataGrid))
                other = Weekend.daysDataGrid;
            else if (ReferenceEquals(grid, Weekend.daysDataGrid))
                other = WorkDays.daysDataGrid;
            else
                throw new NotImplementedException("Забыли обновить Code-behind у PeakHoursEditorView");
        }
        else
            throw new NotImplementedException("Забыли обновить Code-behind у PeakHoursEditorView");

        other.UnselectAllCells();
    }
}
