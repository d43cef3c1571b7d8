/*
 * Declares the events an address space exposes for objects, properties, links and property
 * history. O, P and L must be reference types that implement the read-only object, property and
 * link interfaces. The interface inherits IAddressSpaceNotify, so an implementer supplies both the
 * events and the Raise methods that fire them, and each event here has a Raise method taking the
 * same argument type.
 */
using System;

namespace Valnevia.Data.Space
{
    public interface IAddressSpaceEvents<O, P, L> : IAddressSpaceNotify<O, P, L>
        where O : class, IReadOnlyObject
        where P : class, IReadOnlyProperty
        where L : class, IReadOnlyLink
    {
        event EventHandler<ObjectsEventArgs<O>> ObjectsCreated;
        event EventHandler<ObjectsEventArgs<O>> ObjectsChanged;
        event EventHandler<ObjectsEventArgs<O>> ObjectsRemoved;
        event EventHandler<ObjectsEventArgs<O>> ObjectsDeactivated;

        event EventHandler<PropertiesChangedEventArgs<P>> PropertiesChanged;

        event EventHandler<LinksEventArgs<L>> LinksCreated;
        event EventHandler<LinksEventArgs<L>> LinksChanged;
        event EventHandler<LinksEventArgs<L>> LinksRemoved;
        event EventHandler<LinksEventArgs<L>> LinksDeactivated;

        event EventHandler<PropertyHistoryEventArgs<P>> PropertyHistoryItemsAdded;
        event EventHandler<PropertyHistoryUpdatedEventArgs<P>> PropertyHistoryUpdated;
        /// <summary>
        /// This event is fired through RaiseRemovedFromPropertyHistory; the name differs, but the
        /// two share the argument type.
        /// </summary>
        event EventHandler<PropertyHistoryItemEventArgs<P>> PropertyHistoryItemsRemoved;
        event EventHandler<PropertyWriteToDbFailedEventArgs<P>> PropertyWriteToDbFailed;
    }
}
