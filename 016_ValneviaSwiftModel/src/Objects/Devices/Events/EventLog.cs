/*
 * Turns a device's event journal, stored as one serialized table in a byte-array parameter, into
 * EventLogRecord items, and maps numeric event codes to text loaded lazily from an XML dictionary.
 * Each enumeration of Events deserializes the table and builds one record per row, reading the
 * timestamp from column 0 and the code from column 1. Rows whose code column carries the
 * parameter-change logical name get code ProgModify and a text naming the changed parameter. Other
 * rows take their text from EventCodes.GetText, and changes of the underlying parameter are
 * forwarded as the Changed event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Grid;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using VELRENIA.Model.DLMS;
using VELRENIA.Model.DLMS.Codes;
using VELRENIA.Utils;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.Events
{
    //Это чтобы убрать magic number
    internal static class EventCodes
    {
        /// <summary>
        /// Код записи в журнале, обозначающий изменение параметра
        /// </summary>
        public const int ProgModify = 37;

        /// <summary>
        /// Guards both the lazy load and the reads of _events; GetText holds it for the whole call,
        /// so only one thread loads at a time.
        /// </summary>
        private static readonly object _sync;

        /// <summary>
        /// Code-to-text map; it stays null until a load finds at least one Event node, so while it
        /// is null every GetText call tries the load again.
        /// </summary>
        private static Dictionary<int, string> _events;

        static EventCodes()
        {
            _sync = new object();
        }

        /// <summary>
        /// Returns the text for a code, or null when a loaded map lacks it; when the file cannot be
        /// read or has no Event nodes the result is string.Empty.
        /// </summary>
        public static string GetText(int code)
        {
            lock (_sync)
            {
                if (_events != null)
                {
                    _events.TryGetValue(code, out string res);
                    return res;
                }
                // The path is the executing assembly's folder joined with the configured
                // dictionaries folder and file name.
                Load(System.IO.Path.Combine(
                            System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                         Valnevia.Swift.Model.Properties.Settings.Default.DictionariesFolder,
                         Valnevia.Swift.Model.Properties.Settings.Default.EventCodesXml));
                if (_events == null)
                {
                    return string.Empty;
                }
                _events.TryGetValue(code, out string r);
                return r;
            }
        }

        private static void Load(string fileName)
        {
            try
            {
                var settings = new System.Xml.XmlReaderSettings
                {
                    DtdProcessing = System.Xml.DtdProcessing.Ignore,
                    XmlResolver = null
                };
                System.Xml.XPath.XPathDocument xmlDocument;
                using (var reader = System.Xml.XmlReader.Create(fileName, settings))
                {
                    xmlDocument = new System.Xml.XPath.XPathDocument(reader);
                }
                var nodeIterator = xmlDocument.CreateNavigator().Select("Events/Event");
                if (nodeIterator.Count == 0)
                {
                    return;
                }
                _events = new Dictionary<int, string>();
                foreach (System.Xml.XPath.XPathNavigator node in nodeIterator)
                {
                    // Code attributes are parsed as hexadecimal, so Code="25" gives key 37; a
                    // repeated code keeps the text of its last entry.
                    _events[Convert.ToInt32(node.GetAttribute("Code", string.Empty), 16)]
                        = node.GetAttribute("Text", string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Read and parse errors are logged and not rethrown.
                NLog.LogManager.GetCurrentClassLogger().Error(ex, "Сбой при загрузке кодов событий");
            }
        }
    }

    public class EventLog : BaseObject
    {
        #region Constants

        private const int TimestampColumn = 0;

        private const int EventCodeColumn = 1;

        #endregion

        #region Variables

        private readonly TypedParameter<byte[]> _data;

        #endregion

        #region Properties
        public Device Device { get; }

        public ParameterAddress Address { get { return _data.Address; } }

        /// <summary>
        /// Uses the same null-or-empty test that makes Events yield nothing.
        /// </summary>
        public bool IsClean => _data.Value == null || _data.Value.Length == 0;

        #endregion

        #region ctor - dctor

        internal EventLog(Device device, IPropertyBase data) : base(data.Owner)
        {
            Device = device;
            _data = AddParameter<byte[]>(device, data);
            _data.Changed += OnDataChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Deserializes the stored table on each enumeration, lazily, and yields the rows in order
        /// with a zero-based index; null or empty data yields no records.
        /// </summary>
        public IEnumerable<EventLogRecord> Events()
        {
            if (_data.Value == null || _data.Value.Length == 0)
            {
                yield break;
            }
            using (var stream = new MemoryStream(_data.Value))
            {
                var formatter = new BinaryFormatter { Binder = new TableBinder() };
                var table = (Table)formatter.Deserialize(stream);
                var index = 0;
                foreach (var e in table.Rows)
                {
                    yield return ExtractEventRecord(index, e);
                    ++index;
                }
            }
        }

        public void Clear()
        {
            // Writes an empty array, keeps the source's current timestamp and marks the quality
            // LocalOverride, so IsClean becomes true.
            _data.SourceProperty.Set(new byte[0], _data.SourceProperty.Timestamp, Quality.LocalOverride);
        }
        #endregion

        #region Events

        public event EventHandler<TypedEventArgs<EventLog>> Changed;

        #endregion

        #region Private methods

        private void OnDataChanged(object sender, ParameterChangedEventArgs e)
        {
            // The event is raised only when a handler is subscribed.
            if (Changed != null)
            {
                new TypedEventArgs<EventLog>(this).Raise(this, ref Changed);
            }
        }

        private DateTimeOffset ExtractTimestamp(string timestampString, out bool dst)
        {
            // The parse's success flag is not checked; whatever the extension leaves in res is
            // returned.
            timestampString.TryToDateTimeOffsetWithDstFlag(out var res, out dst);
            return res;
        }

        private EventLogRecord ExtractEventRecord(int index, Table.Row row)
        {
            var timestamp = ExtractTimestamp(row[TimestampColumn], out bool dst);
            string details;
            int code;
            // This logical name in the code column's definition marks a parameter-change row,
            // whose cell holds a parameter address instead of a numeric code.
            if ((string)row.Definition[EventCodeColumn].LogicalName
                == "0.0.21.0.128.255")
            {
                code = EventCodes.ProgModify;
                string addr = row[EventCodeColumn];
                Parameter parameter = Device.Get(ParameterFactory.Create(addr));
                string text;
                // Without a matching device parameter, the DLMS name of the address is used, or
                // the raw address when no name is known.
                if (parameter == null)
                {
                    string name = DLMSCodes.GetName(addr);
                    text = string.IsNullOrEmpty(name) ? addr : $"{name}";
                }
                else
                {
                    // The definition's description is a format string; {0} receives the name of
                    // the property's owner.
                    string description = string.Format(parameter.Definition.Description, parameter.SourceProperty.Owner.Name);
                    text = $"{description}";
                }
                details = $"Изменение параметра: {text}";
            }
            else
            {
                // Here the cell is parsed as a decimal number, unlike the hexadecimal keys from
                // the XML, and a null text from GetText is passed on as the details.
                code = Convert.ToInt32(row[EventCodeColumn]);
                details = EventCodes.GetText(code);
            }
            return new EventLogRecord(index, timestamp, code, details, _data.Address, dst);
        }
        #endregion
    }
}
