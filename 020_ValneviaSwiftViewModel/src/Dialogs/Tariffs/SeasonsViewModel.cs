/*
 * Keeps the dialog's list of seasons, one to four, and ties each season to one of the week types
 * owned by the WeeksViewModel passed in. It listens to that week list and to each week's
 * PropertyChanged. Adding, removing or renaming a week therefore refreshes the WeekTypeNName and
 * WeekTypeNVisible bindings, and removing a week moves the seasons that used it back to the first
 * week. The list handler names unnamed new seasons, and the commands act on the grid cells the
 * view puts in SelectedSeasonCells.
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

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs
{
    public class SeasonsViewModel : ViewModelBase
    {
        private const int MaxSeasonsCount = 4;

        private ObservableCollection<SeasonViewModel> _seasons;
        private System.Collections.Generic.IList<DataGridCellInfo> _selectedSeasonCells;

        //Список недель берется у верхнего уровня
        private readonly WeeksViewModel _weeksInfo;

        private RelayCommand<int> _setWeekTypeCommand;
        private RelayCommand _removeSelectedSeasonsCommand;

        public SeasonsViewModel(WeeksViewModel weeksInfo)
        {
            // The week list must hold at least one week, since the first season and every fallback
            // use Weeks[0]; a new WeeksViewModel starts with one.
            _weeksInfo = weeksInfo ?? throw new ArgumentNullException(nameof(weeksInfo));
            _weeksInfo.Weeks.CollectionChanged += OnWeeksListChanged;
            foreach (var week in _weeksInfo.Weeks)
                week.PropertyChanged += OnWeekPropertyChanged;

            _seasons = new ObservableCollection<SeasonViewModel>();
            _seasons.CollectionChanged += OnSeasonsListChanged;

            _seasons.Add(new SeasonViewModel {Name = $"{(global::Common.Strings.Properties.Resources.Season)} 1"});
            // The Add handler skips this season because its Name is already set, so its week is
            // assigned here.
            _seasons[0].Week = _weeksInfo.Weeks[0];

            SelectedSeasonCells = new System.Collections.Generic.List<DataGridCellInfo>();
        }

        public string WeekType1Name => _weeksInfo.Weeks[0].Name;
        public string WeekType2Name => _weeksInfo.Weeks.Count >= 2 ? _weeksInfo.Weeks[1].Name : string.Empty;
        public bool WeekType2Visible => _weeksInfo.Weeks.Count >= 2;
        public string WeekType3Name => _weeksInfo.Weeks.Count >= 3 ? _weeksInfo.Weeks[2].Name : string.Empty;
        public bool WeekType3Visible => _weeksInfo.Weeks.Count >= 3;
        public string WeekType4Name => _weeksInfo.Weeks.Count >= 4 ? _weeksInfo.Weeks[3].Name : string.Empty;
        public bool WeekType4Visible => _weeksInfo.Weeks.Count >= 4;

        public ObservableCollection<SeasonViewModel> Seasons => _seasons;

        public System.Collections.Generic.IList<DataGridCellInfo> SelectedSeasonCells
        {
            get => _selectedSeasonCells;
            set => _selectedSeasonCells = value;
        }

        public bool CanAddSeason => _seasons.Count < MaxSeasonsCount;

        public bool CanRemoveSeason => _seasons.Count > 1;

        public ICommand SetWeekTypeCommand =>
            _setWeekTypeCommand ?? (_setWeekTypeCommand = new RelayCommand<int>(SetWeekType, CanSetWeekType));
        
        public ICommand RemoveSelectedSeasonsCommand =>
            _removeSelectedSeasonsCommand ??
            (_removeSelectedSeasonsCommand = new RelayCommand(RemoveSelectedSeasons, CanRemoveSelectedSeasons));

        private bool CanRemoveSelectedSeasons()
        {
            // True while at least one season would remain, for example 2 seasons with one row
            // selected; also true with nothing selected, in which case removal does nothing.
            return _seasons.Count > SelectedSeasons().Count();
        }

        private void RemoveSelectedSeasons()
        {
            foreach (var season in SelectedSeasons().ToArray())
                _seasons.Remove(season);
        }

        private System.Collections.Generic.IEnumerable<SeasonViewModel> SelectedSeasons()
        {
            return _selectedSeasonCells.Where(c => c.Item is SeasonViewModel).Select(c => (SeasonViewModel) c.Item).Distinct();
        }

        private bool CanSetWeekType(int weekTypeIndex)
        {
            // Any selected cell enables the command, whatever its row; SetWeekType then ignores
            // non-season cells and out-of-range indices.
            return _selectedSeasonCells.Count != 0;
        }

        /// <summary>
        /// weekTypeIndex must not be negative, since Weeks[-1] throws; an index at or past the
        /// count, such as 3 with two weeks, is ignored.
        /// </summary>
        private void SetWeekType(int weekTypeIndex)
        {
            if (weekTypeIndex >= _weeksInfo.Weeks.Count)
                return;

            foreach (
                var seasonCell in
                _selectedSeasonCells.Where(ci => ci.Item is SeasonViewModel))
            {
                var season = (SeasonViewModel) seasonCell.Item;
                // The season gets the same WeekViewModel object, and that week's WeekType is
                // overwritten with the index, so every season sharing the week sees the new value.
                season.Week = _weeksInfo.Weeks[weekTypeIndex];
                season.Week.WeekType = weekTypeIndex;
            } 
        }

        private void OnSeasonsListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("CanAddSeason");
            RaisePropertyChanged("CanRemoveSeason");

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only additions with a null Name are filled in. With two seasons, a third one
                    // added at the end has index 2 and gets the Season resource followed by 3.
                    foreach(SeasonViewModel item in e.NewItems)
                        if (item.Name == null)
                        {
                            item.Name = $"{(global::Common.Strings.Properties.Resources.Season)} {_seasons.IndexOf(item) + 1}";
                            item.Week = _weeksInfo.Weeks[0];
                        }
                    break;
            }
        }

        private void OnWeeksListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (WeekViewModel item in e.NewItems)
                        item.PropertyChanged += OnWeekPropertyChanged;
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Only the first old item is handled; Remove on an ObservableCollection
                    // reports one item per event.
                    var week = (WeekViewModel) e.OldItems[0];

                    week.PropertyChanged -= OnWeekPropertyChanged;

                    foreach (var season in _seasons)
                        if (season.Week == week)
                            season.Week = _weeksInfo.Weeks[0];
                    break;
            }

            RaisePropertyChanged("WeekType2Visible");
            RaisePropertyChanged("WeekType3Visible");
            RaisePropertyChanged("WeekType4Visible");

            RaiseWeekTypeNamesChanged();
        }

        private void OnWeekPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
                RaiseWeekTypeNamesChanged();
        }

        private void RaiseWeekTypeNamesChanged()
        {
            RaisePropertyChanged("WeekType1Name");
            if (_weeksInfo.Weeks.Count >= 2)
                RaisePropertyChanged("WeekType2Name");
            if (_weeksInfo.Weeks.Count >= 3)
                RaisePropertyChanged("WeekType3Name");
            if (_weeksInfo.Weeks.Count >= 4)
                RaisePropertyChanged("WeekType4Name");
        }
    }
}
