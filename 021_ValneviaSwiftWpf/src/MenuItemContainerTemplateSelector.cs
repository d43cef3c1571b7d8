/*
 * Chooses the container template for each menu entry. Separator view models get the application
 * resource MenuSeparatorTemplate and all other items get MenuItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.ViewModel.Base;

namespace Valnevia.Swift.Wpf;

internal class MenuItemContainerTemplateSelector : ItemContainerTemplateSelector
{
    public override DataTemplate? SelectTemplate(object? item, ItemsControl? parentItemsControl)
    {
        // A null item or a null parent falls back to the base selector's choice.
        if (item == null || parentItemsControl == null) return base.SelectTemplate(item, parentItemsControl);
        return item is SeparatorViewModel
            ? Application.Current.FindResource("MenuSeparatorTemplate") as DataTemplate
            : Application.Current.FindResource("MenuItemTemplate") as DataTemplate;
    }
}
