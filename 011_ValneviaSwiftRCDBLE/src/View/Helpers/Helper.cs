/*
 * Depth-first search of the visual tree. Each child is tested before its own subtree, and the
 * first descendant of type T is returned. It returns null when there is no match or when the start
 * is null.
 */
using System.Windows;
using System.Windows.Media;

namespace Valnevia.Swift.RCD.BLE.View.Helpers
{
    internal static class Helper
    {
        public static T GetChildOfType<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return default(T);

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }
    }
}
