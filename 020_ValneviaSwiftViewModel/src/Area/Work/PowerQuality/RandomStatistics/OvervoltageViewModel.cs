/*
 * Exposes a fixed grid of overvoltage counts, four voltage levels by six durations, as display
 * strings for one meter at a time. The log is taken from the getter passed to the constructor.
 * ShowFor moves the Changed subscription from the previous meter's log to the new one's and then
 * announces all 24 cells. Each cell reads through the cached _events and shows a dash when the
 * count is missing or the log has no records.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.RandomStatistics
{
    /// <summary>
    /// View model for overvoltage counts arranged as rows by level (U_120 through U_180) and
    /// columns by duration, for the meter the caller's log getter points at.
    /// </summary>
    public class OvervoltageViewModel : ViewModelBase
    {
        private MeterDevice _meter;
        private RandomStatisticsEventLog _events;
        /// <summary>
        /// Called again on every subscribe and unsubscribe rather than cached per meter, so it must
        /// return the same log object for the same meter, or the -= will not find the handler added
        /// earlier.
        /// </summary>
        private readonly Func<MeterDevice, RandomStatisticsEventLog> GetEventLog;

        public OvervoltageViewModel(Func<MeterDevice, RandomStatisticsEventLog> eventLogGetter)
        {
            GetEventLog = eventLogGetter;
        }

        public void ShowFor(MeterDevice meter)
        {
            // Unsubscribes from the previous meter before _meter is replaced; a null meter, as on
            // the first call, is skipped.
            Unsubscribe(_meter);
            _meter = meter;
            _events = GetEventLog(_meter);
            Subscribe(_meter);
            // All 24 cells are announced at once, since the log behind every one of them has
            // changed.
            NotifyChanges();
        }

        public override void Cleanup()
        {
            Unsubscribe(_meter);
            base.Cleanup();
        }

        /// <summary>
        /// When _events is null the ?. chain gives null, and FormatValue shows a dash.
        /// </summary>
        public string U_120_t_0_2 => FormatValue(_events?.OvervoltageSummary.U_120.t_0_2);
        public string U_120_t_0_5 => FormatValue(_events?.OvervoltageSummary.U_120.t_0_5);
        public string U_120_t_1 => FormatValue(_events?.OvervoltageSummary.U_120.t_1);
        public string U_120_t_5 => FormatValue(_events?.OvervoltageSummary.U_120.t_5);
        public string U_120_t_20 => FormatValue(_events?.OvervoltageSummary.U_120.t_20);
        public string U_120_t_60 => FormatValue(_events?.OvervoltageSummary.U_120.t_60);

        public string U_140_t_0_2 => FormatValue(_events?.OvervoltageSummary.U_140.t_0_2);
        public string U_140_t_0_5 => FormatValue(_events?.OvervoltageSummary.U_140.t_0_5);
        public string U_140_t_1 => FormatValue(_events?.OvervoltageSummary.U_140.t_1);
        public string U_140_t_5 => FormatValue(_events?.OvervoltageSummary.U_140.t_5);
        public string U_140_t_20 => FormatValue(_events?.OvervoltageSummary.U_140.t_20);
        public string U_140_t_60 => FormatValue(_events?.OvervoltageSummary.U_140.t_60);

        public string U_160_t_0_2 => FormatValue(_events?.OvervoltageSummary.U_160.t_0_2);
        public string U_160_t_0_5 => FormatValue(_events?.OvervoltageSummary.U_160.t_0_5);
        public string U_160_t_1 => FormatValue(_events?.OvervoltageSummary.U_160.t_1);
        public string U_160_t_5 => FormatValue(_events?.OvervoltageSummary.U_160.t_5);
        public string U_160_t_20 => FormatValue(_events?.OvervoltageSummary.U_160.t_20);
        public string U_160_t_60 => FormatValue(_events?.OvervoltageSummary.U_160.t_60);

        public string U_180_t_0_2 => FormatValue(_events?.OvervoltageSummary.U_180.t_0_2);
        public string U_180_t_0_5 => FormatValue(_events?.OvervoltageSummary.U_180.t_0_5);
        public string U_180_t_1 => FormatValue(_events?.OvervoltageSummary.U_180.t_1);
        public string U_180_t_5 => FormatValue(_events?.OvervoltageSummary.U_180.t_5);
        public string U_180_t_20 => FormatValue(_events?.OvervoltageSummary.U_180.t_20);
        public string U_180_t_60 => FormatValue(_events?.OvervoltageSummary.U_180.t_60);

        /// <summary>
        /// A dash when there is no count or the log holds no records.
        /// </summary>
        private string FormatValue(int? value)
        {
            // A null value short-circuits before Records is called, which covers a null _events. A
            // count of 0 with records present shows "0"; a count of 3 in a log without records
            // shows a dash.
            if (!value.HasValue || !_events.Records().Any())
                return "—";
            return value.Value.ToString();
        }

        private void NotifyChanges()
        {
            // Must list every cell property; a cell left out here is not refreshed when the meter
            // or its log changes.
            RaisePropertyChanged(nameof(U_120_t_0_2));
            RaisePropertyChanged(nameof(U_120_t_0_5));
            RaisePropertyChanged(nameof(U_120_t_1));
            RaisePropertyChanged(nameof(U_120_t_5));
            RaisePropertyChanged(nameof(U_120_t_20));
            RaisePropertyChanged(nameof(U_120_t_60));
            RaisePropertyChanged(nameof(U_140_t_0_2));
            RaisePropertyChanged(nameof(U_140_t_0_5));
            RaisePropertyChanged(nameof(U_140_t_1));
            RaisePropertyChanged(nameof(U_140_t_5));
            RaisePropertyChanged(nameof(U_140_t_20));
            RaisePropertyChanged(nameof(U_140_t_60));
            RaisePropertyChanged(nameof(U_160_t_0_2));
            RaisePropertyChanged(nameof(U_160_t_0_5));
            RaisePropertyChanged(nameof(U_160_t_1));
            RaisePropertyChanged(nameof(U_160_t_5));
            RaisePropertyChanged(nameof(U_160_t_20));
            RaisePropertyChanged(nameof(U_160_t_60));
            RaisePropertyChanged(nameof(U_180_t_0_2));
            RaisePropertyChanged(nameof(U_180_t_0_5));
            RaisePropertyChanged(nameof(U_180_t_1));
            RaisePropertyChanged(nameof(U_180_t_5));
            RaisePropertyChanged(nameof(U_180_t_20));
            RaisePropertyChanged(nameof(U_180_t_60));
        }

        private void Subscribe(MeterDevice meter)
        {
            if (meter != null)
                GetEventLog(meter).Changed += OnStatisticsChanged;
        }

        /// <summary>
        /// Any change of the log refreshes all 24 cells, whichever count changed.
        /// </summary>
        private void OnStatisticsChanged(object sender, TypedEventArgs<RandomStatisticsEventLog> e) => NotifyChanges();

        private void Unsubscribe(MeterDevice meter)
        {
            if (meter != null)
                GetEventLog(meter).Changed -= OnStatisticsChanged;
        }
    }
}
