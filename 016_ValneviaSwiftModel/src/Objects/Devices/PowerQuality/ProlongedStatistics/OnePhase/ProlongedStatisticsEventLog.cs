/*
 * Exposes a device's byte-array parameter as a log of prolonged power-quality events. Records
 * decodes the bytes on demand into a Table and yields one ProlongedEvent per row. Four sub-objects
 * each receive this log in the constructor. When the parameter's value changes, the log raises its
 * own Changed event with itself as the payload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Grid;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Thread.Utils;


#pragma warning disable 1591
#pragma warning disable 1570

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.OnePhase
{
    public class ProlongedStatisticsEventLog : BaseObject
    {
        private readonly TypedParameter<byte[]> _data;

        public ProlongedStatisticsEventLog(Device device, IPropertyBase data)
            : base(device.SourceObject)
        {
            this.Device = device;
            this._data = this.AddParameter<byte[]>(device, data);
            this._data.Changed += OnDataChanged;
            this.Durations = new Durations(this);
            this.FrequencyDeviations = new FrequencyDeviations(this);
            this.VoltageDeviations = new VoltageDeviations(this);
            this.VoltageSteadyDeviations = new VoltageSteadyDeviations(this);
        }

        /// <summary>
        /// Runs lazily, so the current bytes are decoded again each time the result is enumerated,
        /// and the stream is released when enumeration finishes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<ProlongedEvent> Records()
        {
            // A null or empty value gives an empty sequence instead of a deserialization error.
            if (this._data.Value == null || this._data.Value.Length == 0)
                yield break;

            using (var stream = new MemoryStream(this._data.Value))
            {
                // Type names in the stream are resolved through TableBinder.
                var binFormatter = new BinaryFormatter { Binder = new TableBinder() };
                var journalTable = (Table)binFormatter.Deserialize(stream);

                var index = 0;
                foreach (Table.Row row in journalTable.Rows)
                {
                    yield return new ProlongedEvent(row);
                    index++;
                }
            }
        }

        public Device Device { get; }

        public event EventHandler<TypedEventArgs<ProlongedStatisticsEventLog>> Changed;

        public ParameterAddress Address => this._data.Address;

        public Durations Durations { get; }

        public FrequencyDeviations FrequencyDeviations { get; }

        public VoltageDeviations VoltageDeviations { get; }

        public VoltageSteadyDeviations VoltageSteadyDeviations { get; }

        private void OnDataChanged(object sender, ParameterChangedEventArgs e)
        {
            // Both the sender and the payload are this log rather than the underlying parameter.
            if (Changed != null)
                EventArgExtensions.Raise(new TypedEventArgs<ProlongedStatisticsEventLog>(this), this, ref Changed);
        }
    }
}
#pragma warning restore 1030
#pragma warning restore 1570
