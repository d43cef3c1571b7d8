/*
 * Acts as the entry point for changes to the space: most public methods return early on empty
 * input, pass the work to a property, object or link writer, then raise the matching event. All
 * three writers share one WriterContext that also holds this writer. Property writes are filtered
 * first: under a lock on each property, an update that leaves value, quality and timestamp equal
 * is dropped and raises no event. Object adds funnel into Add(AddSpaceObjectsArgs[]), with asset 1
 * and an interval starting at DateTimeOffset.MinValue when the caller supplies neither.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Writers.Links;
using Valnevia.Services.Space.Writers.Objects;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space.Writers;

internal class SpaceWriter<O, P, L> : ISpaceWriter<O, P, L>
    where O : SpaceObject
    where P : Property
    where L : Link
{
    private readonly WriterContext<O, P, L> _writerContext;
    private readonly PropertyWriter<O, P, L> _propertyWriter;
    private readonly ObjectsWriter<O, P, L> _objectWriter;
    private readonly LinksWriter<O, P, L> _linkWriter;
    private readonly IAddressSpaceEvents<O, P, L> _spaceEvents;

    public SpaceWriter(
        WriteContext<O, P, L> context,
        ICache<O, P, L> cache,
        IAddressSpaceEvents<O, P, L> addressSpaceEvents,
        Microsoft.Extensions.Logging.ILogger logger)
    {
        // The context receives this writer, so code holding the context can reach the public write
        // methods through it.
        _writerContext = new WriterContext<O, P, L>(context, cache, this, addressSpaceEvents, logger);
        _propertyWriter = new PropertyWriter<O, P, L>(_writerContext);
        _objectWriter = new ObjectsWriter<O, P, L>(_writerContext);
        _linkWriter = new LinksWriter<O, P, L>(_writerContext);
        _spaceEvents = addressSpaceEvents;
    }

    public void WriteProperty(object source, P property, object newValue, Quality newQuality, DateTimeOffset newTimestamp)
    {
        PropertyChangedEventArgs<P>? args = null;

        // The equality check and the write share one lock, so another writer that also locks the
        // property cannot slip in between them; the event is raised after the lock is released.
        lock (property)
        {
            args = ToPropertyChangedArgs(property, newValue, newQuality, newTimestamp);

            if (args != null)
            {
                _propertyWriter.WriteProperty(source, property, newValue, newQuality, newTimestamp);
            }
        }

        if (args != null)
        {
            _spaceEvents.RaisePropertiesChanged(source, new PropertiesChangedEventArgs<P>(new[] { args }));
        }
    }

    public void WriteProperties(object? source, params (P property, object newValue, Quality newQuality, DateTimeOffset newTimestamp)[] updates)
    {
        if (updates.Length == 0)
        {
            return;
        }

        // The copy keeps the caller's array intact, because skipped entries are blanked in place
        // below.
        var localUpdates = new (P property, object newValue, Quality newQuality, DateTimeOffset newTimestamp)[updates.Length];
        updates.CopyTo(localUpdates, 0);
        var localUpdatesCount = localUpdates.Length;
        var args = new List<PropertyChangedEventArgs<P>>(localUpdatesCount);
        for (int i = 0; i < localUpdatesCount; ++i)
        {
            // The tuple is a value type, so ref is needed for the assignment below to change the
            // array element and not a copy.
            ref var update = ref localUpdates[i];

            lock (update.property)
            {
                var propertyChangedArgs = ToPropertyChangedArgs(update.property, update.newValue, update.newQuality, update.newTimestamp);
                if (propertyChangedArgs == null)
                {
                    // A null property marks the update as a no-change; the Where filter below
                    // drops it before writing.
                    update.property = default;
                    continue;
                }
                args.Add(propertyChangedArgs);
            }
        }
        // Unlike WriteProperty, this write runs outside the per-property locks, and it runs even
        // when every update was filtered out, in which case the event carries an empty list.
        _propertyWriter.WriteProperties(source, localUpdates.Where(u => u.property != null).ToArray());
        _spaceEvents.RaisePropertiesChanged(source, new PropertiesChangedEventArgs<P>(args));
    }

    public O Add(O where, IObjectDefinition what)
    {
        // Uses the definition's own name and default property arguments, then returns the single
        // object created.
        return Add(where, new[] { (what: what, name: what.Name, args: what.Properties.Select(p => p.ToPropertyArgs()).ToArray(), asset: 1d, time: new TimeInterval(DateTimeOffset.MinValue)) })[0];
    }

    public IReadOnlyList<O> Add(O where, IEnumerable<IObjectDefinition> what)
    {
        // The same interval value is used for every definition in the sequence.
        var time = new TimeInterval(DateTimeOffset.MinValue);
        return Add(where, what.Select(w => (what: w, name: w.Name, args: w.Properties.Select(p => p.ToPropertyArgs()).ToArray(), asset: 1d, time: time)).ToArray());
    }

    public IReadOnlyList<O> Add(O where, params (IObjectDefinition what, string name, PropertyArgs[] args)[] what)
    {
        if (what.Length == 0)
        {
            return Array.Empty<O>();
        }

        var time = new TimeInterval(DateTimeOffset.MinValue);
        return Add(where, what.Select(w => (w.what, w.name, w.args, asset: 1d, time: time)).ToArray());
    }

    public IReadOnlyList<O> Add(O where, params (IObjectDefinition definition, string name, PropertyArgs[] properties, double asset, TimeInterval time)[] what)
    {
        if (what.Length == 0)
        {
            return Array.Empty<O>();
        }

        // All entries are grouped under one AddSpaceObjectsArgs for the same parent.
        return Add(new AddSpaceObjectsArgs<O>(where, what.Select(w => new AddSpaceObjectArgs(w.definition, w.name, w.properties, w.asset, w.time)).ToArray()));
    }

    public IReadOnlyList<O> Add(params AddSpaceObjectsArgs<O>[] what)
    {
        if (what.Length == 0)
        {
            return Array.Empty<O>();
        }

        var objects = _objectWriter.Add(what);

        // Objects-created is raised before links-created, and the links event gathers both
        // incoming and outgoing links of the new objects.
        _spaceEvents.RaiseObjectsCreated(this, new ObjectsEventArgs<O>(objects));
        _spaceEvents.RaiseLinksCreated(this, new LinksEventArgs<L>(objects.SelectMany(o => o.AllIncomingLinks.Concat(o.AllLinks)).Cast<L>().ToArray()));

        return objects;
    }

    public void Add(params (L link, DateTimeOffset from, DateTimeOffset to, double asset)[] updates)
    {
        if (updates.Length == 0)
        {
            return;
        }

        _linkWriter.Add(updates);

        _spaceEvents.RaiseLinksChanged(this, new LinksEventArgs<L>(updates.Select(u => u.link).ToArray()));
    }

    public IReadOnlyList<P> AddProperties(params (O @object, PropertyArgs[] args)[] what)
    {
        if (what.Length == 0)
        {
            return Array.Empty<P>();
        }

        // No event is raised for added properties, unlike the other add methods.
        return _objectWriter.Add(what);
    }

    public void AddToHistory(params PropertyHistoryItem<P>[] updates)
    {
        if (updates.Length == 0)
        {
            return;
        }

        _propertyWriter.AddToHistory(updates);

        // The event lists every update passed in, not a result from the writer.
        _spaceEvents.RaisePropertyHistoryItemsAdded(this, new PropertyHistoryEventArgs<P>(updates));
    }

    public void UpdateHistory(PropertyHistoryItemUpdate<P>[] updates)
    {
        if (updates.Length == 0)
        {
            return;
        }

        _propertyWriter.UpdateHistory(updates);

        _spaceEvents.RaisePropertyHistoryUpdated(this, new PropertyHistoryUpdatedEventArgs<P>(updates));
    }

    public void Rename(object source, O @object, string name)
    {
        // This overload has no empty check; it raises the object's own Changed event and then the
        // space-wide one.
        _objectWriter.Rename(source, @object, name);
        @object.RaiseChanged(source, new ObjectChangedEventArgs<O>(@object));
        _spaceEvents.RaiseObjectsChanged(source, new ObjectsEventArgs<O>(new[] { @object }));
    }

    public void Delete(O[] what)
    {
        if (what.Length == 0)
        {
            return;
        }

        var result = _objectWriter.Delete(what);

        // Links-removed is raised before objects-removed, with both lists taken from the writer's
        // result.
        _spaceEvents.RaiseLinksRemoved(this, new LinksEventArgs<L>(result.DeletedLinks));
        _spaceEvents.RaiseObjectsRemoved(this, new ObjectsEventArgs<O>(result.DeletedObjects));
    }

    public void Delete(params L[] what)
    {
        if (what.Length == 0)
        {
            return;
        }

        // Deleting links can also report removed objects, so both events are raised here too.
        var result = _linkWriter.Delete(what);

        _spaceEvents.RaiseLinksRemoved(this, new LinksEventArgs<L>(result.DeletedLinks));
        _spaceEvents.RaiseObjectsRemoved(this, new ObjectsEventArgs<O>(result.DeletedObjects));
    }

    public void Deactivate((O @object, DateTimeOffset timestamp)[] what)
    {
        if (what.Length == 0)
        {
            return;
        }

        _objectWriter.Deactivate(what);

        // The event lists the objects in input order, whatever the writer did with each one.
        _spaceEvents.RaiseObjectsDeactivated(this, new ObjectsEventArgs<O>(what.Select(w => w.@object).ToArray()));
    }

    public void Deactivate(params (L link, DateTimeOffset timestamp)[] what)
    {
        if (what.Length == 0)
        {
            return;
        }

        _linkWriter.Deactivate(what);

        _spaceEvents.RaiseLinksDeactivated(this, new LinksEventArgs<L>(what.Select(w => w.link).ToArray()));
    }

    public void Rename(object? source, params (O @object, string name)[] updates)
    {
        if (updates.Length == 0)
        {
            return;
        }

        _objectWriter.Rename(source, updates);

        // Each object raises its own Changed event before the single batch event.
        foreach (var update in updates)
        {
            var o = update.@object;
            o.RaiseChanged(source, new ObjectChangedEventArgs<O>(o));
        }

        _spaceEvents.RaiseObjectsChanged(source, new ObjectsEventArgs<O>(updates.Select(u => u.@object).ToArray()));
    }

    public void Change((L link, DateTimeOffset timestamp, double? a, DateTimeOffset? from, DateTimeOffset? to)[] updates)
    {
        if (updates.Length == 0)
        {
            return;
        }

        _linkWriter.Change(updates);

        _spaceEvents.RaiseLinksChanged(this, new LinksEventArgs<L>(updates.Select(u => u.link).ToArray()));
    }

    public void Delete(params (L link, DateTimeOffset time)[] times)
    {
        if (times.Length == 0)
        {
            return;
        }

        _linkWriter.Delete(times);

        // The event lists the links as passed in, since this overload's writer result is not used.
        _spaceEvents.RaiseLinksRemoved(this, new LinksEventArgs<L>(times.Select(t => t.link).ToArray()));
    }

    public int Delete(params PropertyHistoryItemId<P>[] what)
    {
        if (what.Length == 0)
        {
            return 0;
        }

        // The returned count comes from the property writer, while the event below lists every
        // requested id.
        var result = _propertyWriter.Delete(what);

        _spaceEvents.RaiseRemovedFromPropertyHistory(this, new PropertyHistoryItemEventArgs<P>(what));

        return result;
    }

    public IReadOnlyList<L> Link(params (O source, O target, double asset, DateTimeOffset from, DateTimeOffset to)[] updates)
    {
        if (updates.Length == 0)
        {
            return Array.Empty<L>();
        }

        var links = _linkWriter.Link(updates);

        _spaceEvents.RaiseLinksCreated(this, new LinksEventArgs<L>(links));

        return links;
    }

    private PropertyChangedEventArgs<P>? ToPropertyChangedArgs(P property, object newValue, Quality newQuality, DateTimeOffset newTimestamp)
    {
        // Reads the property's current value, quality and timestamp through its deconstructor.
        var (oldValue, oldQuality, oldTimestamp) = property;
        // The new value is converted to the property's canonical type first, so a value that
        // converts to the stored one counts as unchanged.
        var convertValue = property.ToCanonicalType(newValue);

        // The static Equals also handles a null old or converted value without throwing.
        if (Equals(oldValue, convertValue) && oldQuality.Equals(newQuality) && oldTimestamp.Equals(newTimestamp))
        {
            return null;
        }

        // The event carries the raw newValue as given, not the converted one.
        return new PropertyChangedEventArgs<P>(property, oldValue, oldQuality, oldTimestamp, newValue, newQuality, newTimestamp);
    }
}
