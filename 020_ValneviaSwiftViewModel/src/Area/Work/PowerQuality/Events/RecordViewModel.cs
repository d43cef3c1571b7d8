/*
 * Turns one event-log record into an immutable display row, formatting its times, deviation and
 * season once at construction.
 */
using System;
using Common.Strings.Properties;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.Events
{
    public class RecordViewModel
    {
        /// <summary>
        /// Device and Address identify which meter and which log a row came from; EventLogViewModel
        /// uses them to find rows to drop or replace.
        /// </summary>
        internal MeterDevice Device { get; }
        internal ParameterAddress Address { get; }
        public string DeviceName { get; }
        public int Index { get; }
        public string DataEvent { get; }
        public DateTime StartTime { get; }
        public DateTime EndTime { get; }
        public string StartTimeString { get; }
        public string EndTimeString { get; }
        public string MaxDeviation { get; }
        public string EventMarking { get; }
        public string EventPhase { get; }
        public string EventType { get; }
        public string Summer { get; }
        internal RecordViewModel(MeterDevice meter, ParameterAddress address, EventLogRecord record)
        {
            Device = meter;
            Address = address;
            DeviceName = meter.NameOrAddress();
            Index = record.Index;
            StartTime = record.StartTime;
            // Time and date are split: StartTimeString and EndTimeString use the culture's long
            // time pattern, and DataEvent holds the short date of the start.
            StartTimeString = string.Format("{0:T}", StartTime);
            EndTime = record.EndTime;
            EndTimeString = string.Format("{0:T}", EndTime);
            // Always four decimals, e.g. 1.5 becomes 1.5000 with the culture's separator.
            MaxDeviation = string.Format("{0:F4}", record.MaxDeviation);
            EventMarking = record.EventMarking;
            EventPhase = record.EventPhase;
            EventType = record.EventType;
            DataEvent = string.Format("{0:d}", StartTime);
            // The season flag is shown as a localized resource string.
            Summer = record.Summer 
                         ? Resources.Summer 
                         : Resources.Winter;
        }
    }
}
