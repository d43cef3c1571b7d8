/*
 * Change notification for an OPC property. It stores the old value, timestamp, quality, season and
 * updated flag. Each New member reads the property live, so it reports the state at the moment of
 * reading, which may be later than the change. Save carries the caller's request to persist the
 * change.
 */
using System;

namespace Valnevia.Data.Space.Opc
{
    public class OpcPropertyChangedEventArgs : EventArgs
    {
        public IOpcProperty Property { get; }
        public object OldValue { get; }
        public object NewValue => Property.Value;
        public DateTime OldTimestamp { get; }
        public DateTime NewTimestamp => Property.Timestamp;
        public Quality OldQuality { get; }
        public Quality NewQuality => Property.Quality;
        public bool Save { get; }
        /// <summary>
        /// The protected setter lets a subclass replace what the first constructor read from the
        /// property.
        /// </summary>
        public SeasonType OldSeason { get; protected set; }
        public SeasonType NewSeason => Property.Season;
        public bool OldUpdated { get; protected set; }
        public bool NewUpdated => Property.Updated;

        /// <summary>
        /// конструктор
        /// </summary>
        public OpcPropertyChangedEventArgs(IOpcProperty property, object oldValue, DateTime oldTimestamp, Quality oldQuality, bool save)
        {
            Property = property;
            OldValue = oldValue;
            OldTimestamp = oldTimestamp;
            OldQuality = oldQuality;
            Save = save;

            // The old season and updated flag are read from the property itself, so this
            // constructor must run before those two change; otherwise Old and New would match.
            OldSeason = Property.Season;
            OldUpdated = Property.Updated;
        }

        /// <summary>
        /// конструктор
        /// </summary>
        public OpcPropertyChangedEventArgs(IOpcProperty property, object oldValue, DateTime oldTimestamp, 
            SeasonType oldSeason, Quality oldQuality, bool oldUpdated, bool save)
        {
            Property = property;
            OldValue = oldValue;
            OldTimestamp = oldTimestamp;
            OldQuality = oldQuality;
            Save = save;

            OldSeason = oldSeason;
            OldUpdated = oldUpdated;
        }
    }
}
