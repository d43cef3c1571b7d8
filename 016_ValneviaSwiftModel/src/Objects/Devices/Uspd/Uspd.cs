/*
 * Exposes a metering device's polling settings, journal IDs and five journals as typed parameters,
 * each bound by a fixed attribute key from the device's property dictionary. Each journal wraps
 * one byte-array parameter. When that parameter changes, the journal raises Changed with itself as
 * the payload, and Uspd re-raises that to its own subscribers. Reading a journal deserializes the
 * stored bytes into a table and lets the concrete subclass turn each row into a record.
 * ClearUSPDLog works on the object tree instead: it empties the data-profile properties of
 * matching child objects.
 */
using Grid;
using VELRENIA.Utils;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using System;
using System.Collections.Generic;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class Uspd : BaseObject
    {
        /// <summary>
        /// Every parameter below is resolved in the constructor, so all of them are non-null once
        /// construction succeeds.
        /// </summary>
        public TypedParameter<int> IsEnabled { get; }
        public TypedParameter<int> TimeOutMeter { get; }
        public TypedParameter<int> TimePollingMeter { get; }
        public TypedParameter<int> TimeWaitNextPollingMeter { get; }
        public TypedParameter<int> IdInJournalOfChangeKoefMeters { get; }
        public TypedParameter<int> IdInJournalOfDayMeterings { get; }
        public TypedParameter<int> IdInJournalOfDetectMeters { get; }
        public TypedParameter<int> IdInJournalOfDiffTimeMeters { get; }
        public TypedParameter<int> IdInJournalOfEvents { get; }       
        public TypedParameter<int> IdInJournalOfMonthMeterings { get; }       
        public DateUspdLogs MonthLogs { get; }
        public DateUspdLogs DayLogs { get; }
        public DifferenceTimeUspdLogs DifferenceTimeLogs { get; }
        public EventsUspdLogs EventsLogs { get; }
        public TransformationCoefficientsUspdLogs TransformationCoefficientsLogs { get; }
        /// <summary>
        /// Only ClearUSPDLog sets this, to true; nothing here resets it.
        /// </summary>
        public bool IsClean { get; set; }
        public TypedParameter<byte[]> QueryState { get; }

        public event EventHandler<TypedEventArgs<UspdLogs>> Changed;

        internal Uspd(ValneviaMk01 device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            // The indexer is used directly, so a missing key throws KeyNotFoundException and no
            // Uspd is created.
            IsEnabled = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.1.255;Att=2"]);
            QueryState = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.9.14.255;Att=2"]);
            TimeOutMeter = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.4.255;Att=2"]);
            TimePollingMeter = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.5.255;Att=2"]);
            TimeWaitNextPollingMeter = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.6.255;Att=2"]);
            IdInJournalOfChangeKoefMeters = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.9.255;Att=2"]);
            IdInJournalOfDayMeterings = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.10.255;Att=2"]);
            IdInJournalOfDetectMeters = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.2.255;Att=2"]);
            IdInJournalOfDiffTimeMeters = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.7.255;Att=2"]);
            IdInJournalOfEvents = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.12.255;Att=2"]);
            IdInJournalOfMonthMeterings = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.11.255;Att=2"]);
            // Month and day journals share the DateUspdLogs type and differ only by their source
            // key.
            MonthLogs = AddChild(new DateUspdLogs(device, properties["CID=7;LN=1.0.98.1.0.255;Att=2"]));
            // Each journal is subscribed right after creation, so a change from any of the five
            // surfaces as this object's Changed event.
            MonthLogs.Changed += OnEventLogChanged;
            DayLogs = AddChild(new DateUspdLogs(device, properties["CID=7;LN=1.0.98.2.0.255;Att=2"]));
            DayLogs.Changed += OnEventLogChanged;
            DifferenceTimeLogs = AddChild(new DifferenceTimeUspdLogs(device, properties["CID=7;LN=1.0.99.98.10.255;Att=2"]));
            DifferenceTimeLogs.Changed += OnEventLogChanged;
            EventsLogs = AddChild(new EventsUspdLogs(device, properties["CID=7;LN=1.0.99.98.1.255;Att=2"]));
            EventsLogs.Changed += OnEventLogChanged;
            TransformationCoefficientsLogs = AddChild(new TransformationCoefficientsUspdLogs(device, properties["CID=7;LN=0.0.21.0.130.255;Att=2"]));
            TransformationCoefficientsLogs.Changed += OnEventLogChanged;
        }

        /// <summary>
        /// Forwards the journal's own args unchanged, so subscribers can still tell which journal
        /// changed from the UspdLogs it carries.
        /// </summary>
        private void OnEventLogChanged(object sender, TypedEventArgs<UspdLogs> e)
        {
            // Skips raising when nothing is subscribed.
            if (Changed != null)
                e.Raise(this, ref Changed);
        }

        /// <summary>
        /// Finds children of the six listed object kinds under SourceObject and overwrites each
        /// one's data-profile property with an empty byte array at Good quality.
        /// </summary>
        public void ClearUSPDLog()
        {
            IObjectBase device = SourceObject;
            List<ObjectConsts> objectConsts = new List<ObjectConsts>();
            objectConsts.Add(ObjectConsts.c24_InfoLog);
            objectConsts.Add(ObjectConsts.c24_EventsLog);
            objectConsts.Add(ObjectConsts.c24_ChargeLogCurPhones);
            objectConsts.Add(ObjectConsts.c24_ChargeLogCounters);
            objectConsts.Add(ObjectConsts.c24_Rate);
            objectConsts.Add(ObjectConsts.c24_ChargeLogAbsPhones);
            IEnumerable<IObjectBase> childs = Grid.ObjectExtentions.GetChildFromTree(device, objectConsts);
            foreach (var item in childs)
            {
                var profileProp = Grid.FnFinders.FindProperty(item, PropertyType.prDataProfile);
                // Children that have no data-profile property are skipped.
                if (profileProp != null)
                    profileProp.Set(profileProp, new byte[] { }, Quality.Good);
            }
            // Set even when no matching child or property was found.
            IsClean = true;
        }
    }

    public abstract class UspdLogs : BaseObject
    {
        /// <summary>
        /// Column positions in each deserialized table row; index, address, serial and timestamp
        /// sit in columns 0 to 3.
        /// </summary>
        protected const int IndexColumnIndex = 0;
        protected const int DeviceAddressColumnIndex = 1;
        protected const int TimestampColumnIndex = 3;
        protected const int SerialNumberColumnIndex = 2;
        protected readonly TypedParameter<byte[]> _data;

        /// <summary>
        /// Deserialization runs lazily on each enumeration, not once. A null or empty buffer yields
        /// no records. A non-numeric value in column 0 makes int.Parse throw partway through the
        /// sequence.
        /// </summary>
        public IEnumerable<BaseUspdLogsRecord> Events()
        {
            if (_data.Value != null && _data.Value.Length > 0)
                using (var stream = new System.IO.MemoryStream(_data.Value))
                {
                    // The TableBinder is assigned to the formatter's Binder, so it controls how
                    // serialized type names are resolved to types during Deserialize.
                    var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new VELRENIA.Model.DLMS.TableBinder() };
                    var loadedTable = (VELRENIA.Model.DLMS.Table)binaryFormatter.Deserialize(stream);
                    foreach (VELRENIA.Model.DLMS.Table.Row row in loadedTable.Rows)
                    {
                        var index = int.Parse(row[IndexColumnIndex]);
                        yield return ExtractEventRecord(index, row);
                    }
                }
        }

        public Device Device { get; }

        public ParameterAddress Address => _data.Address;
        public DateTime Timestamp => _data.TimeStamp;

        /// <summary>
        /// Returns the parsed value and passes the daylight-saving flag out; the success result of
        /// the parse call is not checked.
        /// </summary>
        protected DateTimeOffset ExtractTimestamp(string timestampString, out bool dst)
        {
            DateTimeOffset result;
            timestampString.TryToDateTimeOffsetWithDstFlag(out result, out dst);
            return result;
        }

        public event EventHandler<TypedEventArgs<UspdLogs>> Changed;

        /// <summary>
        /// The base object is the data property's owner, not the device, while Device keeps the
        /// device for subclasses.
        /// </summary>
        internal UspdLogs(Device device, IPropertyBase data)
            : base(data.Owner)
        {
            Device = device;
            _data = AddParameter<byte[]>(device, data);
            _data.Changed += OnDataChanged;
        }

        /// <summary>
        /// Builds new args carrying this journal, so listeners get the journal rather than the raw
        /// parameter change.
        /// </summary>
        private void OnDataChanged(object sender, ParameterChangedEventArgs e)
        {
            if (Changed != null)
                new TypedEventArgs<UspdLogs>(this).Raise(this, ref Changed);
        }

        /// <summary>
        /// Subclasses map one row, together with its already-parsed index, to a concrete record
        /// type.
        /// </summary>
        protected abstract BaseUspdLogsRecord ExtractEventRecord(int index, VELRENIA.Model.DLMS.Table.Row row);
    }
}
