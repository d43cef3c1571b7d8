/*
 * Shows the interruption summary of a meter's random-statistics event log as eight display
 * strings: six duration columns plus U_0_t and Maximum. ShowFor moves the Changed subscription
 * from the previous meter's log to the log the injected getter returns for the new meter, then
 * raises PropertyChanged for all eight properties. Later Changed events raise the same set, and
 * Cleanup detaches from the current log.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.RandomStatistics
{
    public class VoltageInterruptionViewModel : ViewModelBase
    {
        private MeterDevice _meter;
        private RandomStatisticsEventLog _events;
        private readonly Func<MeterDevice, RandomStatisticsEventLog> GetEventLog;

        public VoltageInterruptionViewModel(Func<MeterDevice, RandomStatisticsEventLog> eventLogGetter)
        {
            GetEventLog = eventLogGetter;
        }

        public void ShowFor(MeterDevice meter)
        {
            // Detaches before _meter is overwritten, since Unsubscribe reaches the old log only
            // through the old meter and the getter.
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

        public string U_0_t_0_5 => FormatValue(_events?.VoltageInterruptionSummary.t_0_5);

        public string U_0_t_1 => FormatValue(_events?.VoltageInterruptionSummary.t_1);
        
        public string U_0_t_5 => FormatValue(_events?.VoltageInterruptionSummary.t_5);
        
        public string U_0_t_20 => FormatValue(_events?.VoltageInterruptionSummary.t_20);
        
        public string U_0_t_60 => FormatValue(_events?.VoltageInterruptionSummary.t_60);
        
        public string U_0_t_180 => FormatValue(_events?.VoltageInterruptionSummary.t_180);

        public string U_0_t => FormatValue(_events?.VoltageInterruptionSummary.t);

        public string Maximum => FormatValue(_events?.VoltageInterruptionSummary.Maximum);

        private string FormatValue(int? value)
        {
            // No row here depends on rated voltage. A null value (no log, or no summary entry) or
            // a log with no records gives a dash, and the null test short-circuits before
            // Records() could be called on a null log.
            if (!value.HasValue || (value.HasValue && !_events.Records().Any()))
                return "—";
            return value.Value.ToString();
        }

        private void NotifyChanges()
        {
            RaisePropertyChanged(nameof(U_0_t_0_5));
            RaisePropertyChanged(nameof(U_0_t_1));
            RaisePropertyChanged(nameof(U_0_t_5));
            RaisePropertyChanged(nameof(U_0_t_20));
            RaisePropertyChanged(nameof(U_0_t_60));
            RaisePropertyChanged(nameof(U_0_t_180));
            RaisePropertyChanged(nameof(U_0_t));
            RaisePropertyChanged(nameof(Maximum));
        }

        private void Subscribe(MeterDevice meter)
        {
            if (meter != null)
            {
                GetEventLog(meter).Changed += OnStatisticsChanged;
            }
        }

        /// <summary>
        /// Re-raises all eight notifications regardless of which summary value changed, because
        /// each getter reads the log afresh.
        /// </summary>
        private void OnStatisticsChanged(object sender, TypedEventArgs<RandomStatisticsEventLog> e)
        {
            NotifyChanges();
        }

        private void Unsubscribe(MeterDevice meter)
        {
            if (meter != null)
            {
                // Detaching only takes effect if the getter returns the same log object it
                // returned when Subscribe attached the handler.
                GetEventLog(meter).Changed -= OnStatisticsChanged;
            }
        }
    }
}
