/*
 * Holds a property's value, quality, timestamp, season and Updated flag. The Value and Timestamp
 * setters, and SetQuality, skip unchanged input. They record the old state in the event arguments
 * before writing the new one. Done then passes the property to the store, if one is linked, and
 * raises Changed. Set overwrites every field without comparing. A new property joins its owner,
 * which also links it to the owner's store when the owner has one.
 */
using System;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// A property of an OPC object: value, quality and timestamp, handed to the store to be saved
    /// and announced through <see cref="Changed"/>.
    /// </summary>
    public class OpcProperty : IOpcProperty
    {
        /// <summary>
        /// Set by SetInternals, usually from the owner's AddProperty or SetInternals. While it is
        /// null, changes are not passed to the store.
        /// </summary>
        private IAddressSpaceInternals _internals;
        private object _value;
        private DateTime _timestamp;

        public OpcProperty(int id, IOpcObject owner, IOpcPropertyDefinition definition, object value, DateTime timestamp, Quality quality)
            : this(id, owner, definition, value, timestamp, quality, false, SeasonType.NA)
        {
        }

        /// <summary>
        /// All fields are assigned before the owner's AddProperty runs, so the owner receives a
        /// complete property.
        /// </summary>
        public OpcProperty(int id, IOpcObject owner, IOpcPropertyDefinition definition, object value, DateTime timestamp, Quality quality, bool updated, SeasonType season)
        {
            ID = id;
            Owner = owner;
            Definition = definition;
            _value = value;
            _timestamp = timestamp;
            Quality = quality;
            Updated = updated;
            Season = season;
            // A property joins its owner's properties when it is made
            owner?.AddProperty(this);
        }

        public int ID { get; }

        public IOpcPropertyDefinition Definition { get; }

        public IOpcObject Owner { get; }

        /// <summary>
        /// Changed only through Set or SetQuality.
        /// </summary>
        public Quality Quality { get; private set; }

        public DateTime Timestamp
        {
            get => _timestamp;
            set => SetTimestamp(value, true, true);
        }

        public SeasonType Season { get; set; }

        public object Value
        {
            get => _value;
            // The comparison uses Equals, so a boxed 5 against 5 is no change, but a long 5
            // against an int 5 counts as a change and is saved.
            set => SetValue(value, true, true);
        }

        public bool Updated { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// Keeps the current Season and marks the property as updated.
        /// </summary>
        public void Set(object sender, object value, DateTime timestamp, Quality quality, bool save, bool notify)
            => Set(sender, value, timestamp, Season, quality, true, save, notify);

        public virtual void Set(object sender, object value, DateTime timestamp, SeasonType season, Quality quality, bool updated, bool save, bool notify)
        {
            // The arguments are built before assignment, so they carry the previous value,
            // timestamp, season, quality and Updated flag. There is no equality check here, so
            // every call saves and notifies as the flags say.
            var args = new OpcPropertyChangedEventArgs(this, _value, _timestamp, Season, Quality, Updated, save);
            _value = value;
            _timestamp = timestamp;
            Season = season;
            Quality = quality;
            Updated = updated;
            Done(sender, args, save, notify);
        }

        public void SetInternals(IAddressSpaceInternals internals) => _internals = internals;

        /// <summary> The value converted to the type of this property's current value (unchanged while there is none) </summary>
        public object ConvertToType(object value)
        {
            // When the current value is an int 3, the string "7" becomes 7 using the invariant
            // culture. For an enum type, a number goes through Enum.ToObject. Input that cannot be
            // converted throws.
            if (value == null || _value == null || value.GetType() == _value.GetType()) return value;
            var type = _value.GetType();
            return type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        protected virtual bool SetValue(object value, bool save, bool notify)
        {
            if (Equals(_value, value)) return false;
            var args = new OpcPropertyChangedEventArgs(this, _value, _timestamp, Quality, save);
            _value = value;
            Done(this, args, save, notify);
            return true;
        }

        /// <summary>
        /// This compares against the oldValue passed in, not the Quality field, and reports that
        /// oldValue as the previous quality.
        /// </summary>
        protected virtual bool SetQuality(Quality value, Quality oldValue, bool save, bool notify)
        {
            if (value == oldValue) return false;
            var args = new OpcPropertyChangedEventArgs(this, _value, _timestamp, oldValue, save);
            Quality = value;
            Done(this, args, save, notify);
            return true;
        }

        protected virtual bool SetTimestamp(DateTime value, bool save, bool notify)
        {
            if (_timestamp == value) return false;
            var args = new OpcPropertyChangedEventArgs(this, _value, _timestamp, Quality, save);
            _timestamp = value;
            Done(this, args, save, notify);
            return true;
        }

        public override string ToString() => $"{Definition?.Name} = {_value}";

        private void Done(object sender, OpcPropertyChangedEventArgs args, bool save, bool notify)
        {
            // The store gets the change before Changed handlers run.
            if (save)
                _internals?.SaveChanges(this);
            if (notify)
                Changed?.Invoke(sender, args);
        }

        /// <summary>
        /// The sender is the property itself for the setters, or whatever sender the caller passed
        /// to Set.
        /// </summary>
        public event EventHandler<OpcPropertyChangedEventArgs> Changed;
    }
}
