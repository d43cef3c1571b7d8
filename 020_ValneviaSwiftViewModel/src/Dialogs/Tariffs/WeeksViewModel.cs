/*
 * Keeps the dialog's list of week types, one to four, each a seven-slot array of day types taken
 * from the DaysViewModel passed in. It listens to that day list and to each day's PropertyChanged,
 * which keeps the DayTypeNName and DayTypeNVisible bindings current. When a day type is removed,
 * every week slot that used it is pointed back at the first day type. SeasonsViewModel in turn
 * listens to this week list, and the commands act on the cells the view puts in SelectedWeekCells.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs {
    public class WeeksViewModel : ViewModelBase {
        private const int MaxWeeksCount = 4;
        private ObservableCollection<WeekViewModel> _weeks;
        private System.Collections.Generic.IList<DataGridCellInfo> _selectedWeekCells;

        //Список типов дней берется слегка сверху
        private readonly DaysViewModel _daysInfo;

        private RelayCommand<int> _setDayTypeCommand;
        private RelayCommand _removeSelectedWeeksCommand;

        public WeeksViewModel(DaysViewModel daysInfo) {
            // The day list must hold at least one day, since every default and fallback slot uses
            // Days[0]; a new DaysViewModel starts with one.
            _daysInfo = daysInfo ?? throw new ArgumentNullException(nameof(daysInfo));
            _daysInfo.Days.CollectionChanged += OnDaysListChanged;
            foreach (var day in _daysInfo.Days)
                day.PropertyChanged += OnDayPropertyChanged;


            _weeks = new ObservableCollection<WeekViewModel>();
            _weeks.CollectionChanged += OnWeeksListChanged;
            // This week already has a Name, so the loop below, not the list handler, fills its
            // seven slots with the first day type.
            _weeks.Add(new WeekViewModel { Name = $"{(global::Common.Strings.Properties.Resources.Week)} 1" });
            for (int i = 0; i < _weeks[0].Days.Length; i++)
                _weeks[0].SetDay(i, _daysInfo.Days[0], 0);


            SelectedWeekCells = new System.Collections.Generic.List<DataGridCellInfo>();
        }

        /// <summary>
        /// Four fixed slots, matching the four-day limit in DaysViewModel; slots past the current
        /// count give an empty name and report not visible.
        /// </summary>
        public string DayType1Name => _daysInfo.Days[0].Name;
        public string DayType2Name => _daysInfo.Days.Count >= 2 ? _daysInfo.Days[1].Name : string.Empty;
        public bool DayType2Visible => _daysInfo.Days.Count >= 2;
        public string DayType3Name => _daysInfo.Days.Count >= 3 ? _daysInfo.Days[2].Name : string.Empty;
        public bool DayType3Visible => _daysInfo.Days.Count >= 3;
        public string DayType4Name => _daysInfo.Days.Count >= 4 ? _daysInfo.Days[3].Name : string.Empty;
        public bool DayType4Visible => _daysInfo.Days.Count >= 4;

        public ObservableCollection<WeekViewModel> Weeks => _weeks;

        /// <summary>
        /// Must not be null: SelectedWeeks, CanSetDayType and SetDayType read it without a check.
        /// </summary>
        public System.Collections.Generic.IList<DataGridCellInfo> SelectedWeekCells {
            get => _selectedWeekCells;
            set => _selectedWeekCells = value;
        }

        public bool CanAddWeek => _weeks.Count < MaxWeeksCount;
        public bool CanRemoveWeek => _weeks.Count > 1;

        public ICommand SetDayTypeCommand =>
            _setDayTypeCommand ?? (_setDayTypeCommand = new RelayCommand<int>(SetDayType, CanSetDayType));

        public ICommand RemoveSelectedWeeksCommand =>
            _removeSelectedWeeksCommand ??
            (_removeSelectedWeeksCommand = new RelayCommand(RemoveSelectedWeeks, CanRemoveSelectedWeeks));

        private bool CanRemoveSelectedWeeks()
        {
            // Leaves at least one week: with 4 weeks and all 4 rows selected the check is 4 > 4,
            // which is false.
            return _weeks.Count > SelectedWeeks().Count();
        }

        private void RemoveSelectedWeeks()
        {
            foreach (var week in SelectedWeeks().ToArray())
                _weeks.Remove(week);
        }

        private System.Collections.Generic.IEnumerable<WeekViewModel> SelectedWeeks()
        {
            return _selectedWeekCells.Where(c => c.Item is WeekViewModel).Select(c => (WeekViewModel) c.Item).Distinct();
        }

        private bool CanSetDayType(int dayTypeIndex)
        {
            if (_selectedWeekCells.Count == 0)
                return false;
            // Only week-row cells outside the Name column count, so a selection of names alone
            // disables the command.
            return _selectedWeekCells.Any(ci => ci.Item is WeekViewModel && ci.Column.SortMemberPath != "Name");
        }

        private void SetDayType(int dayTypeIndex)
        {
            // A negative index throws on Days[dayTypeIndex]; an index at or past the count, such
            // as 2 with two day types, is ignored.
            if (dayTypeIndex >= _daysInfo.Days.Count)
                return;

            foreach (var weekCell in _selectedWeekCells.Where(ci => ci.Item is WeekViewModel && ci.Column.SortMemberPath != "Name"))
            {
                var week = (WeekViewModel)weekCell.Item;
                // The part of the column path before the first dot picks the slot. "Friday.Name"
                // gives "Friday" and slot 4, a plain "Friday" gives the same, and any other name
                // changes nothing.
                switch (weekCell.Column.SortMemberPath.Split('.').First())
                {
                    case "Monday":
                        // SetDay stores a shared reference to the day type and, if the slot
                        // changed, writes dayTypeIndex into the week's WeekType.
                        week.SetDay(0, _daysInfo.Days[dayTypeIndex], dayTypeIndex);
                        break;
                    case "Tuesday":
                        week.SetDay(1, _daysInfo.Days[dayTypeIndex], dayTypeIndex);
                        break;
                    case "Wednesday":
                        week.SetDay(2, _daysInfo.Days[dayTypeIndex], dayTypeIndex);
                        break;
                    case "Thursday":
                        week.SetDay(3, _daysInfo.Days[dayTypeIndex], dayTypeIndex);
                        break;
                    case "Friday":
                        week.SetDay(4, _daysInfo.Days[dayTypeIndex], dayTypeIndex);
                        break;
                    case "Saturday":
                        week.SetDay(5, _daysInfo.Days[dayTypeIndex], dayTypeIndex);
                        break;
                    case "Sunday":
                        week.SetDay(6, _daysInfo.Days[dayTypeIndex], dayTypeIndex);
                        break;
                }
            }
        }

        private void OnWeeksListChanged(object sender, NotifyCollectionChangedEventArgs e) {
            RaisePropertyChanged("CanAddWeek");
            RaisePropertyChanged("CanRemoveWeek");

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (WeekViewModel item in e.NewItems)
                        if (item.Name == null)
                        {
                            item.Name = $"{(global::Common.Strings.Properties.Resources.Week)} {_weeks.IndexOf(item) + 1}";
                            for (int i = 0; i < item.Days.Length; i++)
                                item.SetDay(i, _daysInfo.Days[0], 0);
                        }
                    break;
            }
        }

        private void OnDaysListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (DayViewModel item in e.NewItems)
                        item.PropertyChanged += OnDayPropertyChanged;
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Only the first old item is handled; Remove on an ObservableCollection
                    // reports one item per event.
                    var day = (DayViewModel) e.OldItems[0];

                    day.PropertyChanged -= OnDayPropertyChanged;

                    //Если на день ссылалась неделя, обнуляем ссылку на день ссылкой на нулевой день
                    foreach (var week in _weeks)
                        for (int i = 0; i < week.Days.Length; i++)
                            if (week.Days[i] == day)
                                week.SetDay(i, _daysInfo.Days[0], 0);
                    break;
            }

            // Raised for every action, including Add, so bindings to the visible flags reread them
            // on any list change.
            RaisePropertyChanged("DayType2Visible");
            RaisePropertyChanged("DayType3Visible");
            RaisePropertyChanged("DayType4Visible");

            RaiseDayTypeNamesChanged();
        }

        private void OnDayPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "Name")
                RaiseDayTypeNamesChanged();
        }

        private void RaiseDayTypeNamesChanged() {
            // DayType1Name is raised every time because the list keeps its first day type; the
            // rest are raised only while that many exist.
            RaisePropertyChanged("DayType1Name");
            if (_daysInfo.Days.Count >= 2)
                RaisePropertyChanged("DayType2Name");
            if (_daysInfo.Days.Count >= 3)
                RaisePropertyChanged("DayType3Name");
            if (_daysInfo.Days.Count >= 4)
                RaisePropertyChanged("DayType4Name");
        }
    }
}
