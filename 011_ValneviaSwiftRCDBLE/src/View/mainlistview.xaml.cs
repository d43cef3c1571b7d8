/*
 * Code-behind for the list view. It sorts the grid on load and moves focus in a cycle between the
 * MAC, DP and meter input boxes, both on Enter and on messenger requests. Enter in the meter box
 * also runs the add command, and the menu items open the options and about windows.
 */
using CommunityToolkit.Mvvm.Messaging;
using Valnevia.Swift.RCD.BLE.CrutchMessages;
using Valnevia.Swift.RCD.BLE.View.Helpers;
using Valnevia.Swift.RCD.BLE.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valnevia.Swift.RCD.BLE.View;

public partial class MainListView : UserControl
{
    public MainListView()
    {
        InitializeComponent();

        // Column index 6 must exist in the XAML-defined grid, or the indexer in SortDataGrid
        // throws.
        SortDataGrid(dataGrid, 6, ListSortDirection.Descending);

        // StrongReferenceMessenger keeps this control referenced as a recipient. Each message type
        // moves focus into its matching box.
        StrongReferenceMessenger.Default.Register<SetCursorToDpSerialAddressTextBoxMessage>(this, (r, m) =>
        {
            DpBox.SetFocusToMe();
        });
        StrongReferenceMessenger.Default.Register<SetCursorToMeterSerialAdrresTextBoxMessage>(this, (r, m) =>
        {
            MeterBox.SetFocusToMe();
        });
        StrongReferenceMessenger.Default.Register<SetCursorToMacAddressTextBoxMessage>(this, (r, m) =>
        {
            MacBox.SetFocusToMe();
        });
    }

    private void MenuItem_ShowOptions(object sender, RoutedEventArgs e)
    {
        Actions.ShowConnectionStringOptionsWindow();
    }

    private void MenuItem_ShowAbout(object sender, RoutedEventArgs e)
    {
        Actions.ShowAboutWindow();
    }

    private static void SetFocusToNextIfEnterPressed(KeyEventArgs keyArgs, ParameterStringView next)
    {
        // Every other key is ignored, so focus only moves on Enter.
        if (keyArgs.Key != Key.Enter)
            return;

        // When no WatermarkTextBox is found inside the target, nothing happens.
        next.GetChildOfType<Xceed.Wpf.Toolkit.WatermarkTextBox>()?.Focus();
    }

    private void MacBox_KeyUp(object sender, KeyEventArgs e)
    {
        SetFocusToNextIfEnterPressed(e, DpBox);
    }

    private void DpBox_KeyUp(object sender, KeyEventArgs e)
    {
        SetFocusToNextIfEnterPressed(e, MeterBox);
    }

    private void MeterBox_KeyUp(object sender, KeyEventArgs e)
    {
        // The add command runs with a null parameter before focus wraps from the meter box back to
        // the MAC box, which makes Mac, Dp, Meter and Mac again a loop.
        if (e.Key == Key.Enter)
            AddButton.Command.Execute(null);

        SetFocusToNextIfEnterPressed(e, MacBox);
    }

    /// <summary>
    /// Сортирует датагрид, выбрав указанную колонку и направление. Обновляет датагрид и отмечает колонку сортировки.
    /// </summary>
    public static void SortDataGrid(DataGrid dataGrid, int columnIndex = 0, ListSortDirection sortDirection = ListSortDirection.Ascending)
    {
        var column = dataGrid.Columns[columnIndex];

        // Clear current sort descriptions
        dataGrid.Items.SortDescriptions.Clear();

        // Add the new sort description
        dataGrid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, sortDirection));

        // Apply sort
        foreach (var col in dataGrid.Columns)
        {
            // Clears the arrows on every column so only the sorted column shows one.
            col.SortDirection = null;
        }

        column.SortDirection = sortDirection;

        // Refresh items to display sort
        dataGrid.Items.Refresh();
    }
}
