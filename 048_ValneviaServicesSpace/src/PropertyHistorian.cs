/*
 * Routes property updates between each property's current value and its history through one
 * ISpaceWriter. Each public method first splits its input by whether the property is historical,
 * and non-historical properties only get their current value written. For historical ones, an
 * update stamped earlier than the property's current timestamp goes to history, and a later or
 * equal one becomes the current value. Delete removes history rows and, for a live version,
 * promotes the next stored value or resets to the default.
 */
using Valnevia.Data.Space;
using Valnevia.Space.Storage;
using Valnevia.Services.Space.Writers;
using Valnevia.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Services.Space
{
    public class PropertyHistorian<O, P, L>
        where O : SpaceObject
        where P : Property
        where L : Link
    {
        private readonly ISpaceWriter<O, P, L> _writer;

        public PropertyHistorian(ISpaceWriter<O, P, L> writer)
        {
            _writer = writer ?? throw new ArgumentNullException(nameof(writer));
        }

        public void AddToHistory(params PropertyHistoryItem<P>[] updates)
        {
            // Values written here go out with this historian as the source, and a newer update
            // also archives the value it replaces.
            updates.Partition(u => u.Property.IsHistorical(), out var historical, out var nonHistorical);

            UpdatePropertiesValues(nonHistorical);
            ProcessHistoricalProperties(historical);
        }

        public void UpdateProperties(object source, (P, object, Quality, DateTimeOffset)[] updates)
        {
            // Without this return an empty batch would still reach the writer's AddToHistory with
            // an empty array.
            if (updates.Length == 0)
                return;

            updates.Partition(u => u.Item1.IsHistorical(), out var historical, out var nonHistorical);

            UpdatePropertiesValues(source, nonHistorical.ToArray());
            ProcessHistoricalProperties(source, historical);
        }

        public void UpdateHistory(params PropertyHistoryItemUpdate<P>[] updates)
        {
            updates.Partition(u => u.Property.IsHistorical(), out var historical, out var nonHistorical);

            // Non-historical items are dropped silently; only historical ones reach the writer.
            _writer.UpdateHistory(historical.ToArray());
        }

        public int Delete(params PropertyHistoryItemId<P>[] what)
        {
            // An id whose timestamp equals the property's current timestamp, compared as UTC
            // instants, names the live value; every other id is a history row.
            what.Partition(u => u.Property.Timestamp.UtcDateTime == u.Timestamp.UtcDateTime, out var liveProperties, out var historical);

            var count = _writer.Delete(historical.ToArray());

            if (liveProperties.ToArray().Length > 0)
            {
                foreach(var item in liveProperties)
                {
                    // Values[1] is the version promoted; with fewer stored values the property
                    // falls back to its definition's default.
                    var hasAnotherVersion = item.Property.Values.Length > 1;
                    var nextValue = hasAnotherVersion ? item.Property.Values[1] : new PropertyValue();

                    if (hasAnotherVersion)
                    {
                        _writer.WriteProperty(this, item.Property, nextValue.Value, nextValue.Quality, nextValue.Timestamp);

                        var deleted = new PropertyHistoryItem<P>(item.Property, null, Quality.WordMaskQ, nextValue.Timestamp);
                        // The promoted entry is then removed from history so it is not kept both
                        // as current value and as a history row.
                        _writer.Delete(deleted);
                    }
                    else
                    {
                        // With a MinValue timestamp, any later update counts as newer and becomes
                        // the current value.
                        _writer.WriteProperty(this, item.Property, item.Property.Definition.DefaultValue, Quality.WordMaskQ, DateTimeOffset.MinValue);
                    }

                    ++count;
                }
            }

            return count;
        }

        private void ProcessHistoricalProperties(object source, IEnumerable<(P, object, Quality, DateTimeOffset)> historical)
        {
            historical.Partition(NeedWriteToHistory, out var toHistory, out var rest);

            UpdatePropertiesValues(source, rest.ToArray());
            WriteToPropertiesHistory(toHistory.Select(u => new PropertyHistoryItem<P>(u.Item1, u.Item2, u.Item3, u.Item4)));
        }
        /// <summary>
        /// Only strictly earlier timestamps go to history. For example, with the current value at
        /// 10:00, a 09:00 update is archived, while a 10:00 or 11:00 update is written as current.
        /// </summary>
        private bool NeedWriteToHistory((P, object, Quality, DateTimeOffset) update)
        {
            return update.Item4 < update.Item1.Timestamp;
        }

        private void UpdatePropertiesValues(object source, params (P, object, Quality, DateTimeOffset)[] updates)
        {
            if (updates.Length == 0)
                return;

            _writer.WriteProperties(source, updates);
        }

        private void ProcessHistoricalProperties(IEnumerable<PropertyHistoryItem<P>> historical)
        {
            historical.Partition(NeedWriteToHistory, out var toHistory, out var nonHistorical);
                
            // For updates newer than the current value, the old value, quality and timestamp are
            // archived; ToArray reads them before the new values are written.
            toHistory = toHistory
                .Concat(nonHistorical
                    .Where(update => update.Timestamp > update.Property.Timestamp)
                    .Select(update => new PropertyHistoryItem<P>(update.Property, update.Property.Value, update.Property.Quality, update.Property.Timestamp)))
                .ToArray();

            UpdatePropertiesValues(nonHistorical);
            WriteToPropertiesHistory(toHistory);
        }

        private void WriteToPropertiesHistory(IEnumerable<PropertyHistoryItem<P>> toHistory)
        {
            _writer.AddToHistory(toHistory.ToArray());
        }

        private bool NeedWriteToHistory(PropertyHistoryItem<P> update)
        {
            return update.Timestamp < update.Property.Timestamp;
        }

        private void UpdatePropertiesValues(IEnumerable<PropertyHistoryItem<P>> nonHistorical)
        {
            var toWrite = nonHistorical
                .Select(u => (u.Property, (object)u.Value, u.Quality, u.Timestamp))
                .ToArray();

            if (toWrite.Length > 0)
                _writer.WriteProperties(this, toWrite);
        }
    }
}
