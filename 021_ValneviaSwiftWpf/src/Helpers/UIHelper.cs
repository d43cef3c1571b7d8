/*
 * Static WPF helpers: recursive ancestor and logical-descendant searches, timed tooltips that
 * open, wait, then detach, an error message box, and a one-time render-mode probe.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Wpf.Helpers;

// https://stackoverflow.com/a/2001906
public static class UIHelper
{
    public static bool TryFindVisualParent<T>(DependencyObject child, [MaybeNullWhen(false)] out T foundParent)
        where T: DependencyObject
    {
        foundParent = null;
        DependencyObject? parent = VisualTreeHelper.GetParent(child);
        if (parent is null) return false;
        // Checks the direct parent first, then recurses upward. Returns false with foundParent
        // null once GetParent yields null at the root.
        T? result = parent as T;

        if (result is not null)
        {
            foundParent = result;
            return true;
        }

        return TryFindVisualParent(parent, out foundParent);
    }

    public static async Task ShowTooltipAsync(FrameworkContentElement control, string message, TimeSpan duration)
    {
        ToolTip tooltip = new ToolTip() { Content = message };
        control.ToolTip = tooltip;
        tooltip.IsOpen = true;
        // The tooltip stays open for the given duration, then is closed and removed from the
        // control so it no longer shows on hover.
        await Task.Delay(duration);
        tooltip.IsOpen = false;
        control.ToolTip = null;
    }

    public static async Task ShowTooltipAsync(FrameworkElement control, ToolTip tooltip, TimeSpan duration)
    {
        control.ToolTip = tooltip;
        tooltip.IsOpen = true;
        await Task.Delay(duration);
        tooltip.IsOpen = false;
        control.ToolTip = null;
    }

    public static void ShowError(string message)
    {
        MessageBox.Show(message, Resources.Error,
            MessageBoxButton.OK, MessageBoxImage.Error);
    }

    public static IEnumerable<T> FindLogicalChildren<T>(this DependencyObject self) where T : DependencyObject
    {
        if (self == null)
        {
            yield break;
        }

        foreach (var child in LogicalTreeHelper.GetChildren(self))
        {
            if (child is not DependencyObject depChild) continue;

            if (depChild is T found)
                yield return found;

            // Depth-first, so each match is yielded before its own nested matches.
            foreach (T item in FindLogicalChildren<T>(depChild))
                yield return item;
        }
    }

    // https://stackoverflow.com/a/74068492
    public static Lazy<bool> IsWpf { get; } = new(() =>
    {
        try
        {
            // Any exception here makes the probe report false. On success, software-only rendering
            // stays in effect for the process, and Lazy runs this only once.
            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            return true;
        }
        catch
        {
            return false;
        }
    });
}
