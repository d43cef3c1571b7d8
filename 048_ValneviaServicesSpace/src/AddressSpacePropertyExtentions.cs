/*
 * Extension overloads on IAddressSpace that fill in what the caller leaves out and then pass the
 * call to the space's own UpdateProperty, UpdateProperties, AddToHistory, UpdateHistory or
 * AddProperties. An omitted quality becomes Quality.Good, and an omitted timestamp becomes
 * DateTimeOffset.Now, the local time with its offset. When no source is given, the space itself is
 * passed as the source. The batch overloads turn each tuple into the four-field (property,
 * newValue, quality, timestamp) form and pass all of them in a single call. The single-item
 * history helpers wrap their one entry in a one-element array.
 */
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Services.Space
{
    public static class AddressSpacePropertyExtentions
    {
        /// <summary>
        /// Takes the update time and Good quality at call time, so a caller that must keep a
        /// device's own sample time should use an overload that takes a timestamp.
        /// </summary>
        public static void UpdateProperty<O, P, L>(this IAddressSpace<O, P, L> space, object source, P property, object newValue)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink
        {
            space.UpdateProperty(source, property, newValue, Quality.Good, DateTimeOffset.Now);
        }

        /// <summary>
        /// Updates a property found by its PropertyType on the given object rather than by a
        /// property instance, and does nothing when the object has no such property.
        /// </summary>
        public static void UpdateProperty<O, P, L>(this IAddressSpace<O, P, L> space, object source, O @object, PropertyType property, object newValue)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink
        {
            // The indexer's result is cast to P; a null result passes the cast and is filtered out
            // on the next line, but a non-null value of another type throws InvalidCastException.
            P prop = (P)@object[property];
            if (prop != null)
                space.UpdateProperty<O, P, L>(source, prop, newValue);
        }

        /// <summary>
        /// Same operation as the object-and-PropertyType UpdateProperty overload, written with the
        /// object as the receiver, e.g. obj.Set(space, source, type, value).
        /// </summary>
        public static void Set<O, P, L>(this O @object, IAddressSpace<O, P, L> space, object source, PropertyType property, object newValue)
            where O : class, IObject
            where P : class, IReadOnlyProperty
            where L : class, ILink
        {
            UpdateProperty(space, source, @object, property, newValue);
        }


        /// <summary>
        /// Overloads without a source argument pass the space itself as the source.
        /// </summary>
        public static void UpdateProperty<O, P, L>(this IAddressSpace<O, P, L> space, P property, object newValue)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink
        {
            // Unlike the overloads that take a source, this one rejects a null property before
            // calling the space.
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            space.UpdateProperty(space, property, newValue, Quality.Good, DateTimeOffset.Now);
        }

        public static void UpdateProperty<O, P, L>(this IAddressSpace<O, P, L> space, object source, P property, object newValue, Quality quality)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink
        {
            space.UpdateProperty(source, property, newValue, quality, DateTimeOffset.Now);
        }

        public static void UpdateProperty<O, P, L>(this IAddressSpace<O, P, L> space, P property, object newValue, Quality quality) 
               where O : class, IObject 
               where P : class, IReadOnlyProperty 
               where L : class, ILink
        {
            space.UpdateProperty(space, property, newValue, quality, DateTimeOffset.Now);
        }

        public static void UpdateProperty<O, P, L>(this IAddressSpace<O, P, L> space, P property, object newValue, Quality quality, DateTimeOffset timestamp)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink 
        {
            space.UpdateProperty(space, property, newValue, quality, timestamp);
        }

        public static void UpdateProperties<O, P, L>(this IAddressSpace<O, P, L> space, params (P property, object newValue)[] updates)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink
        {
            // The clock is read once before the projection, so every item in the batch gets the
            // same timestamp rather than one that drifts while the array is built.
            var timestamp = DateTimeOffset.Now;
            // Each (property, newValue) pair becomes (property, newValue, Good, timestamp), e.g.
            // two pairs become two entries that share one timestamp.
            space.UpdateProperties(space, updates.Select(u => (property: u.property, newValue: u.newValue, quality: Quality.Good, timestamp: timestamp)).ToArray());
        }

        public static void UpdateProperties<O, P, L>(this IAddressSpace<O, P, L> space, params (P property, object newValue, Quality quality)[] updates)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink
        {
            var timestamp = DateTimeOffset.Now;
            space.UpdateProperties(space, updates.Select(u => (property: u.property, newValue: u.newValue, quality: u.quality, timestamp: timestamp)).ToArray());
        }

        public static void UpdateProperties<O, P, L>(this IAddressSpace<O, P, L> space, params (P property, object newValue, Quality quality, DateTimeOffset timestamp)[] updates)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink
        {
            // Every field is already supplied by the caller, so the projection only rebuilds the
            // tuples under the field names the space's method expects.
            space.UpdateProperties(space, updates.Select(u => (property: u.property, newValue: u.newValue, quality: u.quality, timestamp: u.timestamp)).ToArray());
        }

        /// <summary>
        /// Same as the source-less batch overloads, but the given source is passed to the space
        /// instead of the space itself.
        /// </summary>
        public static void UpdateProperties<O, P, L>(this IAddressSpace<O, P, L> space, object source, params (P property, object newValue)[] updates)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink
        {
            var timestamp = DateTimeOffset.Now;
            space.UpdateProperties(source, updates.Select(u => (property: u.property, newValue: u.newValue, quality: Quality.Good, timestamp: timestamp)).ToArray());
        }

        public static void UpdateProperties<O, P, L>(this IAddressSpace<O, P, L> space, object source, params (P property, object newValue, Quality quality)[] updates)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink
        {
            var timestamp = DateTimeOffset.Now;
            space.UpdateProperties(source, updates.Select(u => (property: u.property, newValue: u.newValue, quality: u.quality, timestamp: timestamp)).ToArray());
        }

        public static void UpdateProperties<O, P, L>(this IAddressSpace<O, P, L> space, object source, params (P property, object newValue, Quality quality, DateTimeOffset timestamp)[] updates)
               where O : class, IObject
               where P : class, IReadOnlyProperty
               where L : class, ILink
        {
            space.UpdateProperties(source, updates.Select(u => (property: u.property, newValue: u.newValue, quality: u.quality, timestamp: u.timestamp)).ToArray());
        }

        public static void AddToHistory<O, P, L>(this IAddressSpace<O, P, L> space, P property, object value, Quality quality, DateTimeOffset timestamp)
            where O : class, IObject
            where P : class, IReadOnlyProperty
            where L : class, ILink
        {
            // Wraps one history entry in a one-element array for the space's batch history method.
            space.AddToHistory(new PropertyHistoryItem<P>[] { new PropertyHistoryItem<P>(property, value, quality, timestamp) });
        }

        /// <summary>
        /// The first timestamp identifies which history entry of the property is changed;
        /// newTimestamp is the time it is given afterwards.
        /// </summary>
        public static void UpdateHistory<O, P, L>(this IAddressSpace<O, P, L> space, P property, DateTimeOffset timestamp, object newValue, Quality newQuality, DateTimeOffset newTimestamp)
            where O : class, IObject
            where P : class, IReadOnlyProperty
            where L : class, ILink
        {
            space.UpdateHistory(new PropertyHistoryItemUpdate<P>[] { new PropertyHistoryItemUpdate<P>(property, timestamp, newValue, newQuality, newTimestamp) });
        }

        public static IReadOnlyList<P> AddProperties<O, P, L>(this IAddressSpace<O, P, L> space, params (O where, PropertyType[] types)[] what)
            where O : class, IObject
            where P : class, IReadOnlyProperty
            where L : class, ILink
        {
            // Builds one argument entry per (object, types) pair, in the order given, and adds
            // them all through a single call to the space.
            return space.AddProperties(what.Select(w => ToAddPropertiesArgs(space, w.where, w.types)).ToArray());
        }

        public static IReadOnlyList<P> AddProperties<O, P, L>(this IAddressSpace<O, P, L> space, O where, PropertyType[] types)
            where O : class, IObject
            where P : class, IReadOnlyProperty
            where L : class, ILink
        {
            return space.AddProperties(new[] { ToAddPropertiesArgs(space, where, types) });
        }

        private static (O where, PropertyArgs[] properties) ToAddPropertiesArgs<O, P, L>(IAddressSpace<O, P, L> space, O where, PropertyType[] types)
            where O : class, IObject
            where P : class, IReadOnlyProperty
            where L : class, ILink
        {
            // For each requested type, looks up that property in the object's own definition and
            // converts it to PropertyArgs, keeping the order of the types.
            return (where, types.Select(t => where.Definition.GetProperty(t).ToPropertyArgs()).ToArray());
        }
    }
}
