/*
 * Keeps the dialog's list of day types, one to four, starting with a single day named from the Day
 * resource plus the number 1. The view supplies the selected grid cells. The remove command
 * deletes the rows behind those cells but leaves at least one day. The set-tariff command reads
 * each selected hour column's SortMemberPath to find which hour to change. Any change to the list
 * re-raises CanAddDay and CanRemoveDay.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs
{
    public class DaysViewModel : ViewModelBase
    {
        private const string HourFieldNamePrefix = "Hour";
        private const int MaxDaysCount = 4;

        private readonly ObservableCollection<DayViewModel> _days;
        private System.Collections.Generic.IList<DataGridCellInfo> _selectedDayCells;
        private RelayCommand<int> _setTariffCommand;
        private RelayCommand _removeSelectedDaysCommand;

        public DaysViewModel()
        {
            _days = new ObservableCollection<DayViewModel>();
            // Subscribed before the first Add so that this Add also raises CanAddDay and
            // CanRemoveDay.
            _days.CollectionChanged += OnDaysListChanged;
            _days.Add(new DayViewModel {Name = $"{(global::Common.Strings.Properties.Resources.Day)} 1"});

            SelectedDayCells = new System.Collections.Generic.List<DataGridCellInfo>();
        }

        public ICommand SetTariffCommand =>
            _setTariffCommand ?? (_setTariffCommand = new RelayCommand<int>(SetTariff, CanSetTariff));


        public ObservableCollection<DayViewModel> Days => _days;

        /// <summary>
        /// Must not be null: SelectedDays, CanSetTariff and SetTariff read it without a check.
        /// </summary>
        public System.Collections.Generic.IList<DataGridCellInfo> SelectedDayCells
        {
            get => _selectedDayCells;
            set => _selectedDayCells = value;
        }

        public bool CanAddDay => _days.Count < MaxDaysCount;

        public bool CanRemoveDay => _days.Count > 1;

        public ICommand RemoveSelectedDaysCommand =>
            _removeSelectedDaysCommand ??
            (_removeSelectedDaysCommand = new RelayCommand(RemoveSelectedDays, CanRemoveSelectedDays));

        /// <summary>
        /// Leaves at least one day: with 3 days and all 3 rows selected, 3 &gt; 3 is false; with 2
        /// rows selected it is true.
        /// </summary>
        private bool CanRemoveSelectedDays()
        {
            return _days.Count > SelectedDays().Count();
        }

        private void RemoveSelectedDays()
        {
            foreach (var day in SelectedDays().ToArray())
                _days.Remove(day);
        }

        private System.Collections.Generic.IEnumerable<DayViewModel> SelectedDays()
        {
            // Distinct collapses several cells of one row into a single day, so Hour3 and Hour4 of
            // the same day count once.
            return _selectedDayCells.Where(c => c.Item is DayViewModel).Select(c => (DayViewModel) c.Item).Distinct();
        }

        private void OnDaysListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("CanAddDay");
            RaisePropertyChanged("CanRemoveDay");
        }

        private bool CanSetTariff(int tariff)
        {
            if (_selectedDayCells.Count == 0)
                return false;
            return _selectedDayCells.Any(ci => ci.Item is DayViewModel && ci.Column.SortMemberPath.Contains(HourFieldNamePrefix));
        }

        private void SetTariff(int tariff)
        {
            foreach (var cellInfo in _selectedDayCells.Where(ci => ci.Item is DayViewModel && ci.Column.SortMemberPath.Contains(HourFieldNamePrefix)))
            {
                // For SortMemberPath "Hour17", removing the prefix leaves "17", so hour 17 is set,
                // and SetTarif clamps the level.
                var hour = int.Parse(cellInfo.Column.SortMemberPath.Replace(HourFieldNamePrefix, String.Empty));
                ((DayViewModel)cellInfo.Item).SetTarif(hour, tariff);
            }
        }
    }
}
