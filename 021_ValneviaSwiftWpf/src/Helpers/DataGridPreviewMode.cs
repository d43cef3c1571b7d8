using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.Helpers;

/// <summary>
/// Preview mode of an editor's grid (a calendar shown, not edited): the grid's cells are read-only.
/// </summary>
public static class DataGridPreviewMode
{
    public static readonly DependencyProperty PreviewMode_Property = DependencyProperty.RegisterAttached("PreviewMode_", typeof(bool),
        typeof(DataGridPreviewMode), new PropertyMetadata(false, (d, e) => ((DataGrid)d).IsReadOnly = (bool)e.NewValue));

    public static void SetPreviewMode_(DataGrid grid, bool value) => grid.SetValue(PreviewMode_Property, value);
}
