/*
 * Edits one season's day grid: it publishes the interval view models under the selected cells and
 * passes its preview flag on to the view model. Both dependency properties come from
 * DaysEditorView through AddOwner, so they share its registration and metadata.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Valnevia.Swift.ViewModel.Dialogs.PeakHours;
using Valnevia.Swift.ViewModel.Dialogs.Tariffs;
using Valnevia.Swift.Wpf.View.Dialogs.Tariffs;

namespace Valnevia.Swift.Wpf.View.Dialogs.PeakHours;

/// <summary>
/// Логика взаимодействия для SeasonDaysEditorView.xaml
/// </summary>
public partial class SeasonDaysEditorView : UserControl
{
    public static readonly DependencyProperty SelectedTimeIntervalsProperty
        = DaysEditorView.SelectedTimeIntervalsProperty.AddOwner(typeof(SeasonDaysEditorView));

    public static readonly DependencyProperty PreviewModeProperty
        = DaysEditorView.PreviewModeProperty.AddOwner(typeof(SeasonDaysEditorView));

    public IReadOnlyList<TarifValueViewModel> SelectedTimeIntervals
    {
        get => (IReadOnlyList<TarifValueViewModel>)GetValue(SelectedTimeIntervalsProperty);
        set => SetValue(SelectedTimeIntervalsProperty, value);
    }

    public bool PreviewMode
    {
        get => (bool)GetValue(PreviewModeProperty);
        set => SetValue(PreviewModeProperty, value);
    }

    public SeasonDaysEditorView()
    {
        InitializeComponent();

        daysDataGrid.SelectedCellsChanged += DaysDataGrid_SelectedCellsChanged;
        this.DataContextChanged += DaysEditorView_DataContextChanged;
    }

    #region Methods

    private void DaysDataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
        // Rebuilt from the whole selection on each change: display column n maps to
        // Intervals[n-1], so column 3 gives Intervals[2]. The mapping follows display order, so
        // reordering columns changes which interval is picked.
        SelectedTimeIntervals = daysDataGrid.SelectedCells
            .Where(x => x.Column.DisplayIndex > 0) // 0 это столбец с датами дней недели
            .Select(x =>
            {
                var day = (DayViewModel)x.Item;
                var columnIndex = x.Column.DisplayIndex - 1; // 0 это столбец с датами дней недели
                return day.Intervals[columnIndex];
            })
            .ToArray();
    }

    private void DaysEditorView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The flag is copied only when the data context changes to a SeasonsDaysViewModel, not
        // when PreviewMode changes later.
        if (this.DataContext is SeasonsDaysViewModel viewModel)
            viewModel.IsPreviewMode = PreviewMode;
    }

    #endregion
}
