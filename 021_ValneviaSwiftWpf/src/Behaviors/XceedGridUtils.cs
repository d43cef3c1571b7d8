/*
 * Mirrors an Xceed DataGridControl's selection into a two-way bindable list, replacing it with a
 * fresh snapshot on each selection change.
 */
using System.Collections;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using Xceed.Wpf.DataGrid;

namespace Valnevia.Swift.Wpf.Behaviors;

public class XceedGridUtils : Behavior<DataGridControl>
{
    /// <summary>
    /// Two-way by default so a bound view-model property receives the snapshot without the binding
    /// having to say so.
    /// </summary>
    public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
        "SelectedItems",
        typeof(IList),
        typeof(XceedGridUtils),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public IList SelectedItems
    {
        get => (IList)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    protected override void OnAttached()
    {
        // Paired with the removal in OnDetaching so the grid stops calling this behavior once
        // detached.
        base.AssociatedObject.SelectionChanged += OnSelectionChanged;
    }

    protected override void OnDetaching()
    {
        base.AssociatedObject.SelectionChanged -= OnSelectionChanged;
    }

    private void OnSelectionChanged(
        object? sender,
        DataGridSelectionChangedEventArgs e)
    {
        // A new array each time makes the value a different reference, so the property change
        // notifies bindings even when the item count is unchanged.
        var arr = new object[base.AssociatedObject.SelectedItems.Count];
        base.AssociatedObject.SelectedItems.CopyTo(arr, 0);
        SelectedItems = arr;
    }
}
