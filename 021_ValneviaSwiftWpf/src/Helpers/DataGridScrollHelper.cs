using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valnevia.Swift.Wpf.Helpers;

/// <summary>
/// Предлагаемый крутой фикс, если колёсико мыши не прокручивает таблицу с колонками разного вида
/// https://stackoverflow.com/a/8664060
/// </summary>
static internal class DataGridScrollHelper
{
    /// <summary>
    /// Attach as a PreviewMouseWheel handler; scrolls the nearest ScrollViewer ancestor of the
    /// sender instead of the grid's own handling.
    /// </summary>
    internal static void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // https://stackoverflow.com/questions/1230488/convert-object-to-dependencyobject
        if (sender is not DependencyObject sdo) return;
        if (!UIHelper.TryFindVisualParent(sdo, out ScrollViewer scrollViewer)) return;
        // Delta is positive when the wheel turns away from the user, so subtracting it moves up;
        // one notch of 120 shifts the offset by 120.
        scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        // Marking handled stops the inner controls from also scrolling the same wheel event.
        e.Handled = true;
    }
}
