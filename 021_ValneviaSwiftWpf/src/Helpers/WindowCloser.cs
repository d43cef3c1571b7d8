using System.Windows;

namespace Valnevia.Swift.Wpf.Helpers;

/// <summary>
/// Closes a window when the bound value turns true (a view model's NeedClose).
/// </summary>
public static class WindowCloser
{
    public static readonly DependencyProperty CloseProperty = DependencyProperty.RegisterAttached("Close", typeof(bool), typeof(WindowCloser),
        new PropertyMetadata(false, (d, e) =>
        {
            if (d is Window window && (bool)e.NewValue)
                window.Close();
        }));

    public static bool GetClose(DependencyObject obj) => (bool)obj.GetValue(CloseProperty);

    public static void SetClose(DependencyObject obj, bool value) => obj.SetValue(CloseProperty, value);
}
