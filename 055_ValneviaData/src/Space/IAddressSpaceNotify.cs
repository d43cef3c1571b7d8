/*
 * Declares the methods that fire the events declared in IAddressSpaceEvents, each taking the
 * sender and the prepared arguments. Code typed against this interface alone can raise
 * notifications but has no events to subscribe to.
 */
namespace Valnevia.Data.Space
{
    public interface IAddressSpaceNotify<O, P, L>
        where O : class, IReadOnlyObject
        where P : class, IReadOnlyProperty
        where L : class, IReadOnlyLink
    {
        /// <summary>
        /// Each Raise method here takes the same argument type as its matching event, so one built
        /// argument object serves both sides.
        /// </summary>
        void RaiseObjectsCreated(object sender, ObjectsEventArgs<O> eventArgs);
        void RaiseObjectsChanged(object sender, ObjectsEventArgs<O> eventArgs);
        void RaiseObjectsRemoved(object sender, ObjectsEventArgs<O> eventArgs);
        void RaiseObjectsDeactivated(object sender, ObjectsEventArgs<O> eventArgs);

        void RaiseLinksCreated(object sender, LinksEventArgs<L> eventArgs);
        void RaiseLinksChanged(object sender, LinksEventArgs<L> eventArgs);
        void RaiseLinksRemoved(object sender, LinksEventArgs<L> eventArgs);
        void RaiseLinksDeactivated(object sender, LinksEventArgs<L> eventArgs);

        void RaisePropertiesChanged(object sender, PropertiesChangedEventArgs<P> eventArgs);

        void RaisePropertyHistoryItemsAdded(object sender, PropertyHistoryEventArgs<P> eventArgs);
        void RaisePropertyHistoryUpdated(object sender, PropertyHistoryUpdatedEventArgs<P> propertyHistoryUpdatedEventArgs);
        /// <summary>
        /// This is the counterpart of the PropertyHistoryItemsRemoved event, and the two share
        /// PropertyHistoryItemEventArgs&lt;P&gt;.
        /// </summary>
        void RaiseRemovedFromPropertyHistory(object sender, PropertyHistoryItemEventArgs<P> propertyHistoryItemEventArgs);

        void RaisePropertyWriteToDbFailed(object sender, PropertyWriteToDbFailedEventArgs<P> eventArgs);
    }
}
