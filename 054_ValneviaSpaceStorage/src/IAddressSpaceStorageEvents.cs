/*
 * Declares the change notifications an address-space storage raises: added, removed and changed
 * objects and links, plus changed properties, each with its own event-args type.
 */
using System;

namespace Valnevia.Space.Storage
{
    public interface IAddressSpaceStorageEvents
    {
        event EventHandler<ObjectsAddedEventArgs> ObjectsAdded; 
        event EventHandler<LinksAddedEventArgs> LinksAdded; 
        event EventHandler<ObjectsRemovedEventArgs> ObjectsRemoved;
        event EventHandler<LinksRemovedEventArgs> LinksRemoved; 
        event EventHandler<LinksChangedEventArgs> LinksChanged;
        event EventHandler<ObjectsChangedEventArgs> ObjectsChanged;
        event EventHandler<PropertiesChangedEventArgs> PropertiesChanged;
    }
}
