/*
 * Code-behind for the weeks grid. The first column identifies the week, and display columns 1 to 7
 * stand for Monday to Sunday. Each change in cell selection rebuilds SelectedWeeks as a map from
 * each selected week to the days selected in its row. PreviewMode works the same way as in the
 * seasons view: it forwards the flag to the grid and turns off hit testing on logical child
 * buttons.
 */
using System;
using System.Collections.Generic;


using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.ViewModel.Dialogs.Tariffs;
using Valnevia.Swift.Wpf.Helpers;

namespace Valnevia.Swift.Wpf.View.Dialogs.Tariffs;

public partial class WeeksEditorView
{
	public static readonly DependencyProperty PreviewModeProperty =
		DependencyProperty.Register("PreviewMode", typeof(bool), typeof(WeeksEditorView),
			new PropertyMetadata(false, OnPreviewModeChanged));

	public static readonly DependencyProperty SelectedWeeksProperty =
		DependencyProperty.Register("SelectedWeeks", typeof(Dictionary<WeekViewModel, List<DayOfWeek>>), typeof(WeeksEditorView));
	
	public WeeksEditorView()
	{
		InitializeComponent();

		weeksDataGrid.SelectedCellsChanged += WeeksDataGrid_SelectedCellsChanged;
	}

	public bool PreviewMode
	{
		get => (bool) GetValue(PreviewModeProperty);
		set => SetValue(PreviewModeProperty, value);
	}

	private static void OnPreviewModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is not WeeksEditorView view)
			return;

		var previewMode = view.PreviewMode;
		DataGridPreviewMode.SetPreviewMode_(view.weeksDataGrid, previewMode);
		foreach (var button in view.FindLogicalChildren<Button>())
		{
			button.IsHitTestVisible = !previewMode;
		}
	}

	public Dictionary<WeekViewModel, List<DayOfWeek>>? SelectedWeeks
	{
		get => (Dictionary<WeekViewModel, List<DayOfWeek>>?) GetValue(SelectedWeeksProperty);
		set => SetValue(SelectedWeeksProperty, value);
	}

	private void WeeksDataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
	{
		// A new dictionary is built each time, so bindings on SelectedWeeks receive a new
		// reference.
		var result = new Dictionary<WeekViewModel, List<DayOfWeek>>();
		
		foreach (var cell in weeksDataGrid.SelectedCells)
		{
			// This is return, not continue: one cell whose item is not a WeekViewModel ends the
			// update and leaves SelectedWeeks at its previous value.
			if (cell.Item is not WeekViewModel week)
				return;

			if (!result.TryGetValue(week, out var days))
			{
				days = new List<DayOfWeek>();
				result[week] = days;
			}

			// Selecting only the first column still adds the week, with an empty day list.
			if (cell.Column.DisplayIndex != 0)
			{
				var dayOfWeek = IndexToDay(cell.Column.DisplayIndex);
				days.Add(dayOfWeek);
			}
		}

		SelectedWeeks = result;
	}

	/// <summary>
	/// Mapping uses DisplayIndex, so it follows the on-screen column order. For example, 1 gives
	/// Monday, 6 gives Saturday, 7 gives Sunday (enum value 0), and any other index throws.
	/// </summary>
	private static DayOfWeek IndexToDay(int displayIndex) => displayIndex switch
	{
		>= 1 and <= 6 => (DayOfWeek) displayIndex,
		7 => DayOfWeek.Sunday,
		_ => throw new InvalidOperationException()
	};
}
