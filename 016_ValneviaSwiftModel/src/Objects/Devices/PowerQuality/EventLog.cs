/*
 * Exposes an event log stored in one byte-array device parameter as a sequence of records. Records
 * deserializes the bytes into a Table through BinaryFormatter with a TableBinder, and
 * ExtractRecord turns each row into an EventLogRecord using ParseDateTime and ExtractTimestamp.
 * Changes to the parameter are forwarded as this object's Changed event, so consumers enumerate
 * Records again to see new data.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using Grid;
using VELRENIA.Model.DLMS;
using VELRENIA.Utils;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality
{
    public class EventLog : BaseObject
    {
        private readonly TypedParameter<byte[]> _data;

        /// <summary>
        /// Lazy iterator: the bytes are deserialized again on each enumeration, and a null or empty
        /// value yields no records. Index counts rows from zero in table order.
        /// </summary>
        public IEnumerable<EventLogRecord> Records()
        {
            if (_data.Value != null && _data.Value.Length > 0)
            {
                using (var stream = new MemoryStream(_data.Value))
                {
                    var bin = new BinaryFormatter { Binder = new TableBinder() };
                    var table = (Table)bin.Deserialize(stream);

                    var index = 0;
                    foreach (Table.Row row in table.Rows)
                    {
                        yield return ExtractRecord(index, row);
                        index++;
                    }
                }
            }
        }

        public Device Device { get; }

        public ParameterAddress Address => _data.Address;

        internal EventLog(Device device, IPropertyBase data) : base(device.DeviceObject)
        {
            Device = device;

            _data = AddParameter<byte[]>(device, data);
            _data.Changed += OnDataChanged;
        }

        private void OnDataChanged(object sender, ParameterChangedEventArgs e)
        {
            // The event is raised only when it has subscribers.
            if (Changed != null)
                new TypedEventArgs<EventLog>(this).Raise(this, ref Changed);
        }

        public event EventHandler<TypedEventArgs<EventLog>> Changed;

        private EventLogRecord ExtractRecord(int index, Table.Row row)
        {
            // Columns 0 and 1 are timestamps, column 2 is parsed with "." as the decimal separator
            // whatever the current culture, and column 3 is an integer; the DST flag comes from
            // column 0.
            var timestampOffset = ExtractTimestamp(row[0], out var dst);
            return new EventLogRecord(
               index,
               ParseDateTime(row[0]),
               ParseDateTime(row[1]),
               Double.Parse(row[2], new NumberFormatInfo { NumberDecimalSeparator = "." }),
               int.Parse(row[3]),
               dst);
        }

        /// <summary>
        /// Only the first two space-separated tokens are kept, so any later token is dropped, and
        /// fewer than two tokens throws. The new DateTimeFormatInfo is culture-invariant.
        /// </summary>
        private DateTime ParseDateTime(string parseString)
        {
            DateTime result = DateTime.MinValue;
            string[] parseSplited = parseString.Split(' ');
            result = DateTime.ParseExact(parseSplited[0] + " " + parseSplited[1], "MM/dd/yyyy HH:mm:ss.fff", new DateTimeFormatInfo());
            return result;
        }

        private DateTimeOffset ExtractTimestamp(string timestampString, out bool dst)
        {
            timestampString.TryToDateTimeOffsetWithDstFlag(out var timestampOffset, out dst);
            return timestampOffset;
        }
    }
}
