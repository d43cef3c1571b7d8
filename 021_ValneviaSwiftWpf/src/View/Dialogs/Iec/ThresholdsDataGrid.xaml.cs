/*
 * Turns the cell selection of the control's data grid into three dependency-property lists:
 * selected interface, coefficient and threshold view models. The constructor hooks the grid's
 * SelectedCellsChanged event, and each change rebuilds all three lists from scratch. Columns are
 * told apart by display index: 2 gives interfaces, 3 coefficients, and 4 upward thresholds.
 */
#nullable enable

using Valnevia.Swift.ViewModel.Dialogs.IecEditor.Thresholds;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.Iec
{
    public partial class ThresholdsDataGrid : UserControl
    {
        public ThresholdsDataGrid()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, since dataGrid is created by that call.
            dataGrid.SelectedCellsChanged += DataGrid_SelectedCellsChanged;
        }

        /// <summary>
        /// Registered without default metadata, so the property reads null until the first
        /// selection change assigns an array.
        /// </summary>
        public static readonly DependencyProperty SelectedInterfacesProperty =
            DependencyProperty.Register(nameof(SelectedInterfaces), typeof(IReadOnlyList<InterfaceAndDeviceViewModel>), typeof(ThresholdsDataGrid));

        public IReadOnlyList<InterfaceAndDeviceViewModel> SelectedInterfaces
        {
            get => (IReadOnlyList<InterfaceAndDeviceViewModel>)GetValue(SelectedInterfacesProperty);
            set => SetValue(SelectedInterfacesProperty, value);
        }

        public static readonly DependencyProperty SelectedCoefsProperty =
            DependencyProperty.Register(nameof(SelectedCoefs), typeof(IReadOnlyList<CoefsAndScalarsViewModel>), typeof(ThresholdsDataGrid));

        public IReadOnlyList<CoefsAndScalarsViewModel> SelectedCoefs
        {
            get => (IReadOnlyList<CoefsAndScalarsViewModel>)GetValue(SelectedCoefsProperty);
            set => SetValue(SelectedCoefsProperty, value);
        }

        public static readonly DependencyProperty SelectedThresholdsProperty =
            DependencyProperty.Register(nameof(SelectedThresholds), typeof(IReadOnlyList<ThresholdItemViewModel>), typeof(ThresholdsDataGrid));

        public IReadOnlyList<ThresholdItemViewModel> SelectedThresholds
        {
            get => (IReadOnlyList<ThresholdItemViewModel>)GetValue(SelectedThresholdsProperty);
            set => SetValue(SelectedThresholdsProperty, value);
        }

        private void DataGrid_SelectedCellsChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            // A selection touching display column 0 or 1 empties all three lists, even when cells
            // in later columns are selected too.
            if (dataGrid.SelectedCells.Any(x => x.Column.DisplayIndex < 2))
            {
                SelectedInterfaces = Array.Empty<InterfaceAndDeviceViewModel>();
                SelectedCoefs = Array.Empty<CoefsAndScalarsViewModel>();
                SelectedThresholds = Array.Empty<ThresholdItemViewModel>();
                return;
            }

            // One entry per selected cell in display column 2; OfType drops rows whose item is not
            // a MeterWithThresholdsItemViewModel.
            SelectedInterfaces = dataGrid.SelectedCells
                .Where(x => x.Column.DisplayIndex == 2)
                .Select(x => x.Item)
                .OfType<MeterWithThresholdsItemViewModel>()
                .Select(x => x.InterfaceAndDevice)
                .ToArray();

            SelectedCoefs = dataGrid.SelectedCells
                .Where(x => x.Column.DisplayIndex == 3)
                .Select(x => x.Item)
                .OfType<MeterWithThresholdsItemViewModel>()
                .Select(x => x.CoefsAndScalars)
                .ToArray();

            // Display index minus 4 gives the position in AllThresholds: a cell in display column
            // 6 yields AllThresholds[2]. Since DisplayIndex follows the on-screen order,
            // reordering columns changes which entry is picked. Here the row item is cast directly
            // rather than filtered with OfType.
            SelectedThresholds = dataGrid.SelectedCells
                .Where(x => x.Column.DisplayIndex > 3)
                .Select(x =>
                    (index: x.Column.DisplayIndex - 4,
                    itemViewModel: (MeterWithThresholdsItemViewModel)x.Item))
                .Select(x => x.itemViewModel.AllThresholds[x.index])
                .ToArray();
        }
    }
}
