/*
 * Turns counts from a meter's random-statistics event log into display strings: five groups of six
 * duration columns, thirty properties in all. ShowFor is the entry point. It detaches from the
 * previous meter's log, stores the new meter and the log the injected getter returns for it,
 * attaches to that log's Changed event and raises PropertyChanged for all thirty properties. Each
 * later Changed event raises the same set, and every getter reads _events at that moment. Cleanup
 * detaches from the current log, so the log's event no longer holds this view model.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using VELRENIA.Model;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.RandomStatistics
{
    public class VoltageFallViewModel : ViewModelBase
    {
        private MeterDevice _meter;
        private RandomStatisticsEventLog _events;
        /// <summary>
        /// Called again in Subscribe and Unsubscribe instead of reusing _events. Detaching
        /// therefore works only if the getter returns the same log object for a meter as it did
        /// when the handler was attached.
        /// </summary>
        private readonly Func<MeterDevice, RandomStatisticsEventLog> GetEventLog;

        public VoltageFallViewModel(Func<MeterDevice, RandomStatisticsEventLog> eventLogGetter)
        {
            GetEventLog = eventLogGetter;
        }

        public void ShowFor(MeterDevice meter)
        {
            // Runs before _meter is overwritten, because Unsubscribe reaches the old log only
            // through the old meter. Reversing the order would leave the handler on the old log,
            // which would keep raising notifications for a meter no longer shown.
            Unsubscribe(_meter);
            _meter = meter;
            _events = GetEventLog(_meter);
            Subscribe(_meter);
            NotifyChanges();
        }

        public override void Cleanup()
        {
            Unsubscribe(_meter);
            base.Cleanup();
        }

        /// <summary>
        /// The second argument is the row number that FormatValue tests. Rows 1 and 2 (U_85, U_70)
        /// never depend on rated voltage; rows 3 to 5 do.
        /// </summary>
        public string U_85_t_0_2 => FormatValue(_events?.VoltageFallSummary.U_85.t_0_2, 1);
        
        public string U_85_t_0_5 => FormatValue(_events?.VoltageFallSummary.U_85.t_0_5, 1);
        
        public string U_85_t_1 => FormatValue(_events?.VoltageFallSummary.U_85.t_1, 1);
        
        public string U_85_t_5 => FormatValue(_events?.VoltageFallSummary.U_85.t_5, 1);
        
        public string U_85_t_20 => FormatValue(_events?.VoltageFallSummary.U_85.t_20, 1);
        
        public string U_85_t_60 => FormatValue(_events?.VoltageFallSummary.U_85.t_60, 1);

        public string U_70_t_0_2 => FormatValue(_events?.VoltageFallSummary.U_70.t_0_2, 2);
        
        public string U_70_t_0_5 => FormatValue(_events?.VoltageFallSummary.U_70.t_0_5, 2);
        
        public string U_70_t_1 => FormatValue(_events?.VoltageFallSummary.U_70.t_1, 2);
        
        public string U_70_t_5 => FormatValue(_events?.VoltageFallSummary.U_70.t_5, 2);
        
        public string U_70_t_20 => FormatValue(_events?.VoltageFallSummary.U_70.t_20, 2);
        
        public string U_70_t_60 => FormatValue(_events?.VoltageFallSummary.U_70.t_60, 2);

        public string U_40_t_0_2 => FormatValue(_events?.VoltageFallSummary.U_40.t_0_2, 3);
        
        public string U_40_t_0_5 => FormatValue(_events?.VoltageFallSummary.U_40.t_0_5, 3);
        
        public string U_40_t_1 => FormatValue(_events?.VoltageFallSummary.U_40.t_1, 3);
        
        public string U_40_t_5 => FormatValue(_events?.VoltageFallSummary.U_40.t_5, 3);
        
        public string U_40_t_20 => FormatValue(_events?.VoltageFallSummary.U_40.t_20, 3);

        public string U_40_t_60 => FormatValue(_events?.VoltageFallSummary.U_40.t_60, 3);

        public string U_10_t_0_2 => FormatValue(_events?.VoltageFallSummary.U_10.t_0_2, 4);
        
        public string U_10_t_0_5 => FormatValue(_events?.VoltageFallSummary.U_10.t_0_5, 4);
        
        public string U_10_t_1 => FormatValue(_events?.VoltageFallSummary.U_10.t_1, 4);
        
        public string U_10_t_5 => FormatValue(_events?.VoltageFallSummary.U_10.t_5, 4);
        
        public string U_10_t_20 => FormatValue(_events?.VoltageFallSummary.U_10.t_20, 4);
        
        public string U_10_t_60 => FormatValue(_events?.VoltageFallSummary.U_10.t_60, 4);

        public string U_0_t_0_2 => FormatValue(_events?.VoltageFallSummary.U_0.t_0_2, 5);
        
        public string U_0_t_0_5 => FormatValue(_events?.VoltageFallSummary.U_0.t_0_5, 5);
        
        public string U_0_t_1 => FormatValue(_events?.VoltageFallSummary.U_0.t_1, 5);
        
        public string U_0_t_5 => FormatValue(_events?.VoltageFallSummary.U_0.t_5, 5);
        
        public string U_0_t_20 => FormatValue(_events?.VoltageFallSummary.U_0.t_20, 5);
        
        public string U_0_t_60 => FormatValue(_events?.VoltageFallSummary.U_0.t_60, 5);

        private string FormatValue(int? value, int row)
        {
            // A null value covers two cases: a missing log, because the ?. chain in each property
            // yields null when _events is null, and a null summary entry. The check
            // short-circuits, so Records() is only called on a non-null log. A log with no records
            // shows a dash even when the summary holds a number such as 0.
            if (!value.HasValue || (value.HasValue && !_events.Records().Any()))
                return "—";
            // Looks up device info by the meter's serial number on every property read. When the
            // rated voltage is 230, rows 3 to 5 (U_40, U_10, U_0) return a dash. For example,
            // U_10_t_1 holding 7 shows "—" while U_85_t_1 still shows its count.
            if (global::VELRENIA.Model.HopeToDevice.GetDeviceInfo(_meter.Common.SerialNumber.Value).RatedVoltage == 230 && row >= 3)
                return "—";
            return value.Value.ToString();
        }

        private void NotifyChanges()
        {
            // Must name every bound property; any property left out keeps showing its earlier text
            // after ShowFor or a Changed event.
            RaisePropertyChanged(nameof(U_85_t_0_2));
            RaisePropertyChanged(nameof(U_85_t_0_5));
            RaisePropertyChanged(nameof(U_85_t_1));
            RaisePropertyChanged(nameof(U_85_t_5));
            RaisePropertyChanged(nameof(U_85_t_20));
            RaisePropertyChanged(nameof(U_85_t_60));

            RaisePropertyChanged(nameof(U_70_t_0_2));
            RaisePropertyChanged(nameof(U_70_t_0_5));
            RaisePropertyChanged(nameof(U_70_t_1));
            RaisePropertyChanged(nameof(U_70_t_5));
            RaisePropertyChanged(nameof(U_70_t_20));
            RaisePropertyChanged(nameof(U_70_t_60));

            RaisePropertyChanged(nameof(U_40_t_0_2));
            RaisePropertyChanged(nameof(U_40_t_0_5));
            RaisePropertyChanged(nameof(U_40_t_1));
            RaisePropertyChanged(nameof(U_40_t_5));
            RaisePropertyChanged(nameof(U_40_t_20));
            RaisePropertyChanged(nameof(U_40_t_60));

            RaisePropertyChanged(nameof(U_10_t_0_2));
            RaisePropertyChanged(nameof(U_10_t_0_5));
            RaisePropertyChanged(nameof(U_10_t_1));
            RaisePropertyChanged(nameof(U_10_t_5));
            RaisePropertyChanged(nameof(U_10_t_20));
            RaisePropertyChanged(nameof(U_10_t_60));

            RaisePropertyChanged(nameof(U_0_t_0_2));
            RaisePropertyChanged(nameof(U_0_t_0_5));
            RaisePropertyChanged(nameof(U_0_t_1));
            RaisePropertyChanged(nameof(U_0_t_5));
            RaisePropertyChanged(nameof(U_0_t_20));
            RaisePropertyChanged(nameof(U_0_t_60));
        }

        private void Subscribe(MeterDevice meter)
        {
            if (meter != null)
            {
                GetEventLog(meter).Changed += OnStatisticsChanged;
            }
        }

        /// <summary>
        /// Ignores the event arguments and re-raises all thirty notifications, since each getter
        /// re-reads the log itself.
        /// </summary>
        private void OnStatisticsChanged(object sender, TypedEventArgs<RandomStatisticsEventLog> e)
        {
            NotifyChanges();
        }

        private void Unsubscribe(MeterDevice meter)
        {
            // A null meter means nothing was attached, which is the case on the first ShowFor call
            // and after ShowFor(null).
            if (meter != null)
            {
                GetEventLog(meter).Changed -= OnStatisticsChanged;
            }
        }
    }
}
