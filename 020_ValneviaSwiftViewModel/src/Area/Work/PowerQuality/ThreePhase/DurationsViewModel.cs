/*
 * Mirrors three durations of one three-phase prolonged statistics event log as bindable
 * properties: measuring time, marked-data time and marked-data relative duration. Update attaches
 * to a log and copies its Durations. It then re-runs itself from the log's Changed event, so the
 * values track that log until another log or null is passed.
 */
using System;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.ThreePhase
{
    public class DurationsViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private double _markedDataDuration;
        private double _measurementDuration;
        private double _markedDataRelativeDuration;

        /// <summary>
        /// The log whose Changed event is handled. It is set only in Update, which detaches the
        /// previous log before storing the new one.
        /// </summary>
        private ProlongedStatisticsEventLog _events;

        internal DurationsViewModel()
        { }

        public double MeasurementDuration
        {
            get { return _measurementDuration; }
            // Unlike the two setters below, this one raises PropertyChanged even when the value
            // has not changed.
            private set
            {
                _measurementDuration = value;
                RaisePropertyChanged(nameof(MeasurementDuration));
            }
        }

        public double MarkedDataDuration
        {
            get { return _markedDataDuration; }
            set
            {
                if (_markedDataDuration != value)
                {
                    _markedDataDuration = value;
                    RaisePropertyChanged(nameof(MarkedDataDuration));
                }
            }
        }

        public double MarkedDataRelativeDuration
        {
            get { return _markedDataRelativeDuration; }
            set
            {
                if (_markedDataRelativeDuration != value)
                {
                    _markedDataRelativeDuration = value;
                    RaisePropertyChanged(nameof(MarkedDataRelativeDuration));
                }
            }
        }

        /// <summary>
        /// Passing null detaches the previous log and zeroes all three values. Any exception, such
        /// as one thrown while reading Durations, is logged and swallowed, and the properties
        /// already assigned keep their new values.
        /// </summary>
        internal void Update(ProlongedStatisticsEventLog logs)
        {
            try
            {
                if (logs == null)
                {
                    if (_events != null)
                    {
                        _events.Changed -= OnEventsChanged;
                    }

                    MeasurementDuration = 0.00;
                    MarkedDataDuration = 0.00;
                    MarkedDataRelativeDuration = 0.00;

                    _events = logs;
                }
                else
                {
                    // Detaching before attaching matters when OnEventsChanged passes the same log
                    // back in. It leaves one handler on that log rather than adding a second one
                    // on every change.
                    if (_events != null)
                    {
                        _events.Changed -= OnEventsChanged;
                    }

                    _events = logs;
                    _events.Changed += OnEventsChanged;
                    MeasurementDuration = logs.Durations.Measuring;
                    MarkedDataDuration = logs.Durations.MarkedData;
                    MarkedDataRelativeDuration = logs.Durations.MarkedDataRelativeDuration;
                }
            }
            catch (Exception exception)
            {
                NLog.LogManager.GetCurrentClassLogger().Error(exception, "Сбой при обработке журнала");
            }

        }

        /// <summary>
        /// Re-reads all three durations from the stored log each time it reports a change.
        /// </summary>
        private void OnEventsChanged(object sender, TypedEventArgs<ProlongedStatisticsEventLog> e)
        {
            Update(_events);
        }
    }
}
