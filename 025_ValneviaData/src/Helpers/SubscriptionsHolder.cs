/*
 * Records which subscribers receive events for which object ids, guarding all state with one
 * reader-writer lock. A regular subscriber has a set of included ids. A super subscriber, made by
 * SubscribeToAll, receives every id except those in its excluded set, so Subscribe and Unsubscribe
 * shrink or grow that excluded set instead. GetSubscribers takes a snapshot as Subscriber objects
 * with copied sets, and callers use Filter on each snapshot. A subscriber is never both regular
 * and super, because SubscribeToAll drops its included entry and the helpers return early for the
 * wrong kind.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Valnevia.Data.Helpers
{
  public class SubscriptionsHolder<TSubscriber, TObjectId> 
    where TSubscriber : class
  {
    /// <summary>
    /// Ids per regular subscriber; the entry is dropped when Unsubscribe empties its set.
    /// </summary>
    private readonly Dictionary<TSubscriber, HashSet<TObjectId>> _includedSubscriptions = new Dictionary<TSubscriber, HashSet<TObjectId>>();
    private readonly HashSet<TSubscriber> _superSubscribers = new HashSet<TSubscriber>();
    /// <summary>
    /// Ids opted out of by super subscribers; the helpers add entries here only for subscribers in
    /// _superSubscribers.
    /// </summary>
    private readonly Dictionary<TSubscriber, HashSet<TObjectId>> _excludedSubscriptions = new Dictionary<TSubscriber, HashSet<TObjectId>>();

    /// <summary>
    /// Mutations take the write lock and queries take the read lock; the private helpers take no
    /// lock, so they must run inside a public method's write lock.
    /// </summary>
    private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

    public void Subscribe(
      TSubscriber subscriber, IEnumerable<TObjectId> objectIds)
    {
      _lock.EnterWriteLock();
      try
      {
        // For a super subscriber, subscribing removes the ids from its exclusions: with excluded
        // {5, 7}, Subscribe(s, [5]) leaves {7}.
        if (IsSuperSubscriber(subscriber))
        {
          RemoveFromExcludedSubscriptions(subscriber, objectIds);
          return;
        }
        AddToIncludedSubscriptions(subscriber, objectIds);
      }
      finally
      {
        _lock.ExitWriteLock();
      }
    }

    public void Subscribe(
      TSubscriber subscriber, TObjectId objectId)
    {
      Subscribe(subscriber, new[] {objectId});
    }

    public void SubscribeToAll(
      TSubscriber subscriber)
    {
      _lock.EnterWriteLock();
      try
      {
        // Becoming super discards any earlier included ids and exclusions, so the subscriber
        // starts out seeing everything; calling this again also clears its exclusions.
        _superSubscribers.Add(subscriber);
        if (_includedSubscriptions.ContainsKey(subscriber))
        {
          _includedSubscriptions.Remove(subscriber);
        }
        if (_excludedSubscriptions.ContainsKey(subscriber))
        {
          _excludedSubscriptions.Remove(subscriber);
        }
      }
      finally
      {
        _lock.ExitWriteLock();
      }
    }

    public void Unsubscribe(
      TSubscriber subscriber, IEnumerable<TObjectId> objectIds)
    {
      _lock.EnterWriteLock();
      try
      {
        // For a super subscriber, unsubscribing adds the ids to its exclusions instead.
        if (IsSuperSubscriber(subscriber))
        {
          AddToExcludedSubscriptions(subscriber, objectIds);
          return;
        }
        RemoveFromIncludedSubscriptions(subscriber, objectIds);
      }
      finally
      {
        _lock.ExitWriteLock();
      }
    }

    public void UnsubscribeFromAll(
      TSubscriber subscriber)
    {
      _lock.EnterWriteLock();
      try
      {
        // The subscriber is removed from all three collections; one that is absent is ignored.
        RemoveAllSubscribersWithoutLock(subscriber);
      }
      finally
      {
        _lock.ExitWriteLock();
      }
    }

    /// <summary>
    /// The caller must already hold the write lock.
    /// </summary>
    private void RemoveAllSubscribersWithoutLock(
      TSubscriber subscriber)
    {
      _superSubscribers.Remove(subscriber);
      _includedSubscriptions.Remove(subscriber);
      _excludedSubscriptions.Remove(subscriber);
    }

    public IEnumerable<Subscriber> GetSubscribers()
    {
      _lock.EnterReadLock();
      try
      {
        // Each set is copied with its comparer, so later changes do not reach the snapshot after
        // the lock is released.
        var regularSubscribders = _includedSubscriptions
          .Select(item => Subscriber.CreateRegularSubscriber(item.Key, new HashSet<TObjectId>(item.Value, item.Value.Comparer)));
        // A super subscriber with no exclusions entry gets the shared empty set.
        var superSubscribers = _superSubscribers
          .Select(subscriber => !_excludedSubscriptions.ContainsKey(subscriber)
            ? Subscriber.CreateSuperSubscriber(subscriber)
            : Subscriber.CreateSuperSubscriber(subscriber, new HashSet<TObjectId>(_excludedSubscriptions[subscriber], _excludedSubscriptions[subscriber].Comparer)));

        // ToList runs the lazy queries while the read lock is still held; Union compares the new
        // Subscriber instances by reference, so none are merged.
        return regularSubscribders.Union(superSubscribers).ToList();
      }
      finally
      {
        _lock.ExitReadLock();
      }
    }

    public bool Contains(
      TSubscriber subscriber)
    {
      _lock.EnterReadLock();
      try
      {
        // This checks only regular subscribers, so it returns false for a super subscriber.
        return _includedSubscriptions.ContainsKey(subscriber);
      }
      finally
      {
        _lock.ExitReadLock();
      }

    }

    private bool IsSuperSubscriber(
      TSubscriber subscriber)
    {
      return _superSubscribers.Contains(subscriber);
    }

    private void AddToIncludedSubscriptions(
      TSubscriber subscriber,
      IEnumerable<TObjectId> objectIds)
    {
      // The guard keeps a super subscriber out of the included map.
      if (IsSuperSubscriber(subscriber))
      {
        return;
      }
      if (!_includedSubscriptions.ContainsKey(subscriber))
      {
        // An empty id list still creates an entry with an empty set, after which Contains returns
        // true.
        _includedSubscriptions.Add(subscriber, new HashSet<TObjectId>());
      }
      // UnionWith ignores ids that are already present.
      _includedSubscriptions[subscriber].UnionWith(objectIds);
    }

    private void AddToExcludedSubscriptions(
      TSubscriber subscriber,
      IEnumerable<TObjectId> objectIds)
    {
      if (!IsSuperSubscriber(subscriber))
      {
        return;
      }
      if (!_excludedSubscriptions.ContainsKey(subscriber))
      {
        _excludedSubscriptions.Add(subscriber, new HashSet<TObjectId>());
      }
      _excludedSubscriptions[subscriber].UnionWith(objectIds);
    }

    private void RemoveFromIncludedSubscriptions(
      TSubscriber subscriber,
      IEnumerable<TObjectId> objectIds)
    {
      if (IsSuperSubscriber(subscriber))
      {
        return;
      }
      if (_includedSubscriptions.ContainsKey(subscriber))
      {
        // ExceptWith ignores ids that are not present.
        _includedSubscriptions[subscriber].ExceptWith(objectIds);
      }
      // When the last id is removed, the whole subscriber is dropped: with included {3},
      // Unsubscribe(s, [3]) removes s, so Contains becomes false.
      if (_includedSubscriptions.ContainsKey(subscriber) && _includedSubscriptions[subscriber].Count == 0)
      {
        RemoveAllSubscribersWithoutLock(subscriber);
      }
    }

    private void RemoveFromExcludedSubscriptions(
      TSubscriber subscriber,
      IEnumerable<TObjectId> objectIds)
    {
      if (!IsSuperSubscriber(subscriber))
      {
        return;
      }
      if (_excludedSubscriptions.ContainsKey(subscriber))
      {
        // The excluded set may become empty but stays in the map; Filter then passes all objects
        // through.
        _excludedSubscriptions[subscriber].ExceptWith(objectIds);
      }
    }
    /// <summary>
    /// An immutable snapshot of one subscriber that is used to filter objects for it.
    /// </summary>
    public class Subscriber
    {
      private readonly HashSet<TObjectId> _includedSubscriptions;
      private readonly HashSet<TObjectId> _excludedSubscriptions;
      /// <summary>
      /// A shared empty set fills whichever side a subscriber kind does not use; Subscriber only
      /// reads it.
      /// </summary>
      private static readonly HashSet<TObjectId> Nothing = new HashSet<TObjectId>();

      private Subscriber(
        TSubscriber subscriber,
        bool isSuperSubscriber,
        HashSet<TObjectId> includedSubscriptions,
        HashSet<TObjectId> excludedSubscriptions)
      {
        EventDelegate = subscriber;
        SuperSubscriber = isSuperSubscriber;
        _includedSubscriptions = includedSubscriptions;
        _excludedSubscriptions = excludedSubscriptions;
      }

      public static Subscriber CreateSuperSubscriber(
        TSubscriber subscriber, HashSet<TObjectId> excludedSubscriptions)
      {
        return new Subscriber(subscriber, true, Nothing, excludedSubscriptions);
      }

      public static Subscriber CreateSuperSubscriber(
        TSubscriber subscriber)
      {
        return new Subscriber(subscriber, true, Nothing, Nothing);
      }

      public static Subscriber CreateRegularSubscriber(
        TSubscriber subscriber, HashSet<TObjectId> includedSubscriptions)
      {
        return new Subscriber(subscriber, false, includedSubscriptions, Nothing);
      }

      public TSubscriber EventDelegate { get; }
      public bool SuperSubscriber { get; }

      /// <summary>
      /// A super subscriber gets every object whose id is not excluded, and a regular one gets only
      /// included ids. The result is lazy, so getObjectId runs once per object as the sequence is
      /// enumerated.
      /// </summary>
      public IEnumerable<TObject> Filter<TObject>(
        IEnumerable<TObject> Objects, System.Func<TObject, TObjectId> getObjectId)
      {
        if (SuperSubscriber)
        {
          // With no exclusions, the input sequence is returned unchanged and unwrapped.
          return _excludedSubscriptions.Count == 0
            ? Objects
            : Objects.Where(obj => !_excludedSubscriptions.Contains(getObjectId(obj)));
        }
        return Objects.Where(obj => _includedSubscriptions.Contains(getObjectId(obj)));
      }

      public IEnumerable<TObjectId> GetSubscriptionPoints()
      {
        // A super subscriber holds no list of ids, so asking for one throws
        // InvalidOperationException.
        if(SuperSubscriber)
          throw new System.InvalidOperationException("not allow for supersubcribers");
          return _includedSubscriptions;
      }
    }
  }
}
