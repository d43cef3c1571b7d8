/*
 * Wraps one register monitor object of the meter as three raw byte-array parameters and decodes
 * them on demand. Each getter parses the current A-XDR bytes, and each setter encodes a new value
 * and stores it in its parameter, so nothing is cached between calls. A change to any of the three
 * parameters is re-raised as the monitor's own Changed event. RegisterMonitorActions pairs the low
 * and high action sets that the Actions property reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Grid;
using Valnevia.Swift.Model.DLMS;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Monitoring
{
    /// <summary>
    /// A register monitor of the meter (class 21, 0.0.16.1.n.255): its thresholds (attribute 2,
    /// low then high), the monitored value (attribute 3, a value definition) and the action sets
    /// run when the value crosses them (attribute 4, low then high).
    /// </summary>
    public class RegisterMonitor : BaseObject
    {
        internal RegisterMonitor(MeterDevice device, int number, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            Number = number;
            // For number 3 the logical name is "0.0.16.1.3.255". The three keys below must all
            // exist in properties, or the dictionary indexer throws.
            var ln = string.Format(CultureInfo.InvariantCulture, "0.0.16.1.{0}.255", number);
            ThresholdsData = AddParameter<byte[]>(device, properties[$"CID=21;LN={ln};Att=2"]);
            MonitoredValueData = AddParameter<byte[]>(device, properties[$"CID=21;LN={ln};Att=3"]);
            ActionsData = AddParameter<byte[]>(device, properties[$"CID=21;LN={ln};Att=4"]);
            ThresholdsData.Changed += OnDataChanged;
            MonitoredValueData.Changed += OnDataChanged;
            ActionsData.Changed += OnDataChanged;
        }

        public int Number { get; }

        public TypedParameter<byte[]> ThresholdsData { get; }

        public TypedParameter<byte[]> MonitoredValueData { get; }

        public TypedParameter<byte[]> ActionsData { get; }

        /// <summary>Raised when any attribute of the monitor changes.</summary>
        public event EventHandler<ParameterChangedEventArgs> Changed;

        /// <summary>The watched attribute; an undefined address when none is set.</summary>
        public ParameterAddress MonitoredValue
        {
            get
            {
                var data = MonitoredValueData.Value;
                if (data == null || data.Length == 0)
                    return ParameterAddress.Undefined;
                var definition = new CaptureObjectDefinition();
                var reader = new AXdrReader(data);
                reader.ReadTag(DataType.Structure);
                // The element count is read but not checked. The three fields are then taken in
                // order: the class id as long-unsigned, the logical name, then the attribute index
                // as integer.
                reader.ReadLength();
                definition.CID = reader.ReadLongUnsigned();
                definition.LogicalName.Deserialize(reader);
                definition.AttributeIndex = reader.ReadInteger();
                return ParameterFactory.Create(definition.CID, definition.LogicalName, definition.AttributeIndex);
            }
            set
            {
                // Writes the same three-element structure that the getter reads. The class id is
                // cast to ushort and the attribute to sbyte, the widths of their A-XDR types.
                var writer = new AXdrWriter();
                writer.WriteTag(DataType.Structure);
                writer.WriteLength(3);
                writer.WriteLongUnsigned((ushort)value.ClassId);
                value.LogicalName.Serialize(writer);
                writer.WriteInteger((sbyte)value.Attribute);
                MonitoredValueData.Value = writer.ToArray();
            }
        }

        /// <summary>The action sets of the low and the high threshold.</summary>
        public RegisterMonitorActions Actions
        {
            get
            {
                var sets = new DLMSArray<ActionSet>();
                var data = ActionsData.Value;
                if (data != null && data.Length > 0)
                    sets.Deserialize(data);
                // Missing entries become empty ActionSet objects, so the result always has both
                // sets. This holds even when the attribute is unread or holds fewer than two.
                return new RegisterMonitorActions(sets.Items.ElementAtOrDefault(0) ?? new ActionSet(), sets.Items.ElementAtOrDefault(1) ?? new ActionSet());
            }
            set
            {
                // The array is always written with exactly two entries, low first, in the order
                // the getter reads them.
                var sets = new DLMSArray<ActionSet>();
                sets.Items.Add(value.LoActions);
                sets.Items.Add(value.HiActions);
                ActionsData.Value = sets.SerializeWithType();
            }
        }

        /// <summary>The raw threshold values (low, high) as the meter keeps them.</summary>
        internal IReadOnlyList<long> ThresholdValues
        {
            get
            {
                var data = ThresholdsData.Value;
                // An unread attribute gives an empty list, and Threshold then falls back to its
                // defaults.
                if (data == null || data.Length == 0)
                    return Array.Empty<long>();
                var reader = new AXdrReader(data);
                reader.ReadTag(DataType.Array);
                var count = reader.ReadLength();
                // ReadNumber is called once for each element the array length announces, so the
                // list length follows the meter's data rather than a fixed two.
                return Enumerable.Range(0, count).Select(_ => reader.ReadNumber()).ToArray();
            }
        }

        /// <summary>Writes the thresholds as an array of values of the monitored value's type.</summary>
        internal void SetThresholdValues(DataType type, long lo, long hi)
        {
            // Both thresholds are always written together, in the given type, because the
            // attribute holds them as one array.
            var writer = new AXdrWriter();
            writer.WriteTag(DataType.Array);
            writer.WriteLength(2);
            foreach (var value in new[] { lo, hi })
                WriteNumber(writer, type, value);
            ThresholdsData.Value = writer.ToArray();
        }

        private static void WriteNumber(AXdrWriter writer, DataType type, long value)
        {
            // Types without a case, DoubleLong included, are written as double-long. The value is
            // cast to the width of the chosen type.
            switch (type)
            {
                case DataType.Integer: writer.WriteInteger((sbyte)value); break;
                case DataType.Unsigned: writer.WriteUnsigned((byte)value); break;
                case DataType.Long: writer.WriteLong((short)value); break;
                case DataType.LongUnsigned: writer.WriteLongUnsigned((ushort)value); break;
                case DataType.DoubleLongUnsigned: writer.WriteDoubleLongUnsigned((uint)value); break;
                default: writer.WriteDoubleLong((int)value); break;
            }
        }

        /// <summary>
        /// Re-raises the parameter's event arguments with the monitor as sender, so a listener can
        /// tell through e.Parameter which of the three parameters changed.
        /// </summary>
        private void OnDataChanged(object sender, ParameterChangedEventArgs e) =>
            Thread.Utils.EventArgExtensions.Raise(e, this, ref Changed);
    }

    /// <summary>
    /// Action sets of a register monitor: for crossing the low and the high threshold.
    /// </summary>
    public class RegisterMonitorActions
    {
        public RegisterMonitorActions(ActionSet loActions, ActionSet hiActions)
        {
            LoActions = loActions ?? throw new ArgumentNullException(nameof(loActions));
            HiActions = hiActions ?? throw new ArgumentNullException(nameof(hiActions));
        }

        public ActionSet LoActions { get; }

        public ActionSet HiActions { get; }
    }
}
