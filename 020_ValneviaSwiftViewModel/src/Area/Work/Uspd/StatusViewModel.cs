/*
 * Computes device count statistics and three lists of devices grouped by how far their data lags,
 * for a set of ValneviaMk01 communicators, and does so only while this view model is selected and
 * visible. UpdateFor stores the set and marks it stale. CalculateFor runs the UspdStatsCalculator
 * steps in order (records, count stats, delay stats) and fills the collections. Becoming visible
 * later runs the same calculation for the stored set. Each collection has its own lock object
 * registered with WPF binding, so it can be changed off the UI thread, and a newer run cancels the
 * token of an older one.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using Common.Strings.Properties;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Area.Work.NetMap;
using Valnevia.Swift.Model.Objects.Devices.Uspd;
using NLog;

#endregion

namespace Valnevia.Swift.ViewModel.Area.Work.Uspd
{
    public class StatusViewModel : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Count rows shown in the view; every change to them happens under _countsGuard, as the
        /// binding synchronization registered in the constructor requires.
        /// </summary>
        private readonly ObservableCollection<NetMapStatItemViewModel> _counts;
        private readonly object _countsGuard;
        private readonly ObservableCollection<UspdStatsCalculator.DeviceInfo> _actualList;
        private readonly object _actualGuard;
        private readonly ObservableCollection<UspdStatsCalculator.DeviceInfo> _oneDayDelayList;
        private readonly object _oneDayGuard;
        private readonly ObservableCollection<UspdStatsCalculator.DeviceInfo> _twoAndMoreDaysDelayList;
        private readonly object _twoAndMoreDaysGuard;
        /// <summary>
        /// DateTime.MinValue means no delay data yet, and all three title properties then return
        /// the NoData text.
        /// </summary>
        private DateTime _actualTimestamp;
        private bool _isSelected;
        private bool _isVisible;
        private IEnumerable<ValneviaMk01> _communicators;
        /// <summary>
        /// Set by UpdateFor and cleared when a calculation starts, so a stored set is processed
        /// once even if visibility toggles repeatedly.
        /// </summary>
        private bool _needUpdate;
        private string _dataDelayTitle;
        /// <summary>
        /// Belongs to the latest calculation; cancelling it makes an older run stop at its next
        /// check.
        /// </summary>
        private CancellationTokenSource _cancellation;
        #endregion

        #region ctor

        /// <summary>
        /// Each collection is paired with its lock before the public properties expose it, so
        /// bindings never see an unsynchronized collection.
        /// </summary>
        internal StatusViewModel()
        {
            _countsGuard = new object();
            _counts = new ObservableCollection<NetMapStatItemViewModel>();
            BindingOperations.EnableCollectionSynchronization(_counts, _countsGuard);
            _actualGuard = new object();
            _actualList = new ObservableCollection<UspdStatsCalculator.DeviceInfo>();
            BindingOperations.EnableCollectionSynchronization(_actualList, _actualGuard);
            _oneDayGuard = new object();
            _oneDayDelayList = new ObservableCollection<UspdStatsCalculator.DeviceInfo>();
            BindingOperations.EnableCollectionSynchronization(_oneDayDelayList, _oneDayGuard);
            _twoAndMoreDaysGuard = new object();
            _twoAndMoreDaysDelayList = new ObservableCollection<UspdStatsCalculator.DeviceInfo>();
            BindingOperations.EnableCollectionSynchronization(_twoAndMoreDaysDelayList, _twoAndMoreDaysGuard);
            _actualTimestamp = DateTime.MinValue;
        }

        #endregion

        #region ViewModelBase implementation

        /// <summary>
        /// Unregisters all four collections from binding synchronization after the base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            BindingOperations.DisableCollectionSynchronization(_counts);
            BindingOperations.DisableCollectionSynchronization(_actualList);
            BindingOperations.DisableCollectionSynchronization(_oneDayDelayList);
            BindingOperations.DisableCollectionSynchronization(_twoAndMoreDaysDelayList);
        }

        #endregion

        #region public properties

        public IEnumerable<NetMapStatItemViewModel> Counts => _counts;

        public IEnumerable<UspdStatsCalculator.DeviceInfo> ActualList => _actualList;

        public IEnumerable<UspdStatsCalculator.DeviceInfo> OneDayDelayList => _oneDayDelayList;

        public IEnumerable<UspdStatsCalculator.DeviceInfo> TwoAndMoreDaysDelayList => _twoAndMoreDaysDelayList;

        public string ActualTitle
        {
            get
            {
                if (_actualTimestamp == DateTime.MinValue)
                    return Resources.NoData;
                // Uses the newest data timestamp and the number of devices in the actual list.
                return string.Format(Strings.Properties.Resources.DataDelayTitle, _actualTimestamp, _actualList.Count);
            }
        }

        public string OneDayDelayTitle
        {
            get
            {
                if (_actualTimestamp == DateTime.MinValue)
                    return Resources.NoData;
                // Labels the list one day back from the newest timestamp: a newest timestamp on
                // day D gives a title for day D minus one.
                return string.Format(Strings.Properties.Resources.DataDelayTitle, _actualTimestamp.AddDays(-1),
                    _oneDayDelayList.Count);
            }
        }

        public string TwoAndMoreDaysDelayTitle
        {
            get
            {
                if (_actualTimestamp == DateTime.MinValue)
                    return Resources.NoData;
                // Uses a separate format string and a date two days before the newest timestamp.
                return string.Format(Strings.Properties.Resources.BigDataDelayTitle, _actualTimestamp.AddDays(-2),
                    _twoAndMoreDaysDelayList.Count);
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                    // Visibility follows selection, so deselecting hides this view model and
                    // selecting may start a pending calculation.
                    IsVisible = _isSelected;
                }
            }
        }

        // ReSharper disable once MemberCanBePrivate.Local
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible != value)
                {
                    // Visibility can only be true while selected; setting true when unselected
                    // stores false.
                    _isVisible = value && IsSelected;
                    RaisePropertyChanged("IsVisible");
                    // Starts the stored calculation, which does nothing unless UpdateFor marked
                    // the data stale.
                    if (_isVisible)
                        DelayProcessing();
                }
            }
        }

        public string DataDelayControlTitle
        {
            get => _dataDelayTitle;
            set
            {
                _dataDelayTitle = value;
                RaisePropertyChanged("DataDelayControlTitle");
            }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// When hidden, CalculateFor returns at once and the work stays pending until IsVisible
        /// becomes true.
        /// </summary>
        internal void UpdateFor(IEnumerable<ValneviaMk01> communicators)
        {
            _communicators = communicators;
            _needUpdate = true;
            CalculateFor(_communicators);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Async void, so callers never await it; failures are handled by its own catch block
        /// rather than returned to the caller.
        /// </summary>
        private async void CalculateFor(IEnumerable<ValneviaMk01> communicators)
        {
            if (!IsVisible || !_needUpdate)
                return;
            _needUpdate = false;
            DataDelayControlTitle = $"{Resources.DataDelayControl}, " +
                                    $"{Strings.Properties.Resources.DataDelayControlAnalizing}";
            // Cancels any earlier run, which then returns after its current await without writing
            // the later collections.
            _cancellation?.Cancel();
            _cancellation = new CancellationTokenSource();
            var cancellation = _cancellation.Token;
            try
            {
                var records = await UspdStatsCalculator.GetRecords(communicators);
                // Checked after every await because a newer UpdateFor or visibility change may
                // have started another run meanwhile.
                if (cancellation.IsCancellationRequested)
                    return;
                var countStats = await UspdStatsCalculator.GetCountStats(records);
                if (cancellation.IsCancellationRequested)
                    return;
                // Counts are published before the delay stats finish, so they can appear while the
                // delay lists still hold older results.
                UpdateCountsStats(countStats);
                var dataDelayStats = await UspdStatsCalculator.GetDataDelayStats(communicators, countStats.Devices);
                if (cancellation.IsCancellationRequested)
                    return;
                UpdateDelayLists(dataDelayStats);
                // Equal min and max timestamps produce a single short date ("d" format); otherwise
                // the title shows a min - max range.
                if (dataDelayStats.MinTimestamp == dataDelayStats.MaxTimestamp)
                    DataDelayControlTitle = $"{Resources.DataDelayControl}, " +
                                            $"{Strings.Properties.Resources.BasedOnDataFrom} {dataDelayStats.MinTimestamp:d}";
                else
                    DataDelayControlTitle = $"{Resources.DataDelayControl}, " +
                                            $"{Strings.Properties.Resources.BasedOnDataFrom} {dataDelayStats.MinTimestamp:d} - " +
                                            $"{dataDelayStats.MaxTimestamp:d}";
            }
            catch (Exception e)
            {
                // On any failure the title reports the error, the exception is logged and every
                // list is cleared. _needUpdate is already false, so the same set is not retried
                // until UpdateFor is called again.
                DataDelayControlTitle = $"{Resources.DataDelayControl}, " +
                                        $"{Strings.Properties.Resources.ErrorWhileDataDelayAnalizing}";
                LogManager.GetCurrentClassLogger().Error(e, Strings.Properties.Resources.ErrorWhileDataDelayAnalizing);
                ClearDelayStats();
            }
        }

        /// <summary>
        /// Resetting the timestamp to MinValue makes all three titles fall back to NoData; the
        /// change notifications make bindings read them again.
        /// </summary>
        private void ClearDelayStats()
        {
            lock (_countsGuard)
                _counts.Clear();
            lock (_actualGuard)
                _actualList.Clear();
            lock (_oneDayGuard)
                _oneDayDelayList.Clear();
            lock (_twoAndMoreDaysGuard)
                _twoAndMoreDaysDelayList.Clear();
            _actualTimestamp = DateTime.MinValue;
            RaisePropertyChanged("ActualTitle");
            RaisePropertyChanged("OneDayDelayTitle");
            RaisePropertyChanged("TwoAndMoreDaysDelayTitle");
        }

        /// <summary>
        /// Replaces all count rows under the lock; each key/value pair of Counts becomes one
        /// NetMapStatItemViewModel.
        /// </summary>
        private void UpdateCountsStats(UspdStatsCalculator.CountStats countStats)
        {
            lock (_countsGuard)
            {
                _counts.Clear();
                foreach (var item in countStats.Counts)
                    _counts.Add(new NetMapStatItemViewModel(item.Key, item.Value));
            }
        }

        /// <summary>
        /// Each list is rebuilt sorted by SerialNumber, holding only its own lock while it is
        /// rewritten.
        /// </summary>
        private void UpdateDelayLists(UspdStatsCalculator.DataDelayStats dataDelayStats)
        {
            lock (_actualGuard)
            {
                _actualList.Clear();
                foreach (var item in dataDelayStats.Actual.OrderBy(i => i.SerialNumber))
                    _actualList.Add(item);
            }
            lock (_oneDayGuard)
            {
                _oneDayDelayList.Clear();
                foreach (var item in dataDelayStats.OneDayDelay.OrderBy(i => i.SerialNumber))
                    _oneDayDelayList.Add(item);
            }
            lock (_twoAndMoreDaysGuard)
            {
                _twoAndMoreDaysDelayList.Clear();
                foreach (var item in dataDelayStats.TwoAndMoreDaysDelay.OrderBy(i => i.SerialNumber))
                    _twoAndMoreDaysDelayList.Add(item);
            }
            // Stores MaxTimestamp, so the one-day and two-day titles count back from the newest
            // data, then notifies the titles because their counts and dates changed.
            _actualTimestamp = dataDelayStats.MaxTimestamp;
            RaisePropertyChanged("ActualTitle");
            RaisePropertyChanged("OneDayDelayTitle");
            RaisePropertyChanged("TwoAndMoreDaysDelayTitle");
        }

        /// <summary>
        /// Recomputes for the last set passed to UpdateFor; it stays null if UpdateFor was never
        /// called.
        /// </summary>
        private void DelayProcessing()
        {
            CalculateFor(_communicators);
        }

        #endregion
    }
}
