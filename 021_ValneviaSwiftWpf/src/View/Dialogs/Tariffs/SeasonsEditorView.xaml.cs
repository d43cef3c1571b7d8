/*
 * Code-behind for the seasons grid. Each change in cell selection publishes the distinct season
 * view models behind the selected cells through SelectedSeasons. Changing PreviewMode passes the
 * flag to the grid through DataGridPreviewMode and turns off hit testing on the view's logical
 * child buttons.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Valnevia.Swift.Wpf.Helpers;
using Valnevia.Swift.ViewModel.Dialogs.Tariffs;

namespace Valnevia.Swift.Wpf.View.Dialogs.Tariffs;

public partial class SeasonsEditorView
{
	/// <summary>
	/// The change callback runs only when the value actually changes, so the default false never
	/// triggers it.
	/// </summary>
	public static readonly DependencyProperty PreviewModeProperty =
		DependencyProperty.Register("PreviewMode", typeof(bool), typeof(SeasonsEditorView),
			new PropertyMetadata(false, OnPreviewModeChanged));
			
	public static readonly DependencyProperty SelectedSeasonsProperty =
		DependencyProperty.Register("SelectedSeasons", typeof(IReadOnlyList<SeasonViewModel>), typeof(SeasonsEditorView));

	public SeasonsEditorView()
	{
		InitializeComponent();
		seasonDataGrid.SelectedCellsChanged += OnSeasonDataGrid_SelectedCellsChanged;
	}

	public bool PreviewMode
	{
		get => (bool) GetValue(PreviewModeProperty);
		set => SetValue(PreviewModeProperty, value);
	}

	public IReadOnlyList<SeasonViewModel>? SelectedSeasons
	{
		get => (IReadOnlyList<SeasonViewModel>?) GetValue(SelectedSeasonsProperty);
		set => SetValue(SelectedSeasonsProperty, value);
	}

	private void OnSeasonDataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
	{
		// Several cells in one row share the same item, so Distinct reports each season once.
		// Items of other types are dropped, and an empty selection gives an empty array.
		SelectedSeasons = seasonDataGrid.SelectedCells.Select(c => c.Item).OfType<SeasonViewModel>().Distinct().ToArray();
	}
	
	private static void OnPreviewModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is not SeasonsEditorView view)
			return;

		var previewMode = view.PreviewMode;
		DataGridPreviewMode.SetPreviewMode_(view.seasonDataGrid, previewMode);
		// Only logical children are reached, and buttons get IsHitTestVisible = false so they no
		// longer take clicks.
		foreach (var button in view.FindLogicalChildren<Button>())
		{
			button.IsHitTestVisible = !previewMode;
		}
	}
}
