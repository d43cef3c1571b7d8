/*
 * Applies property changes to in-memory Property objects and hands them to a batching queue that
 * writes them to storage later, while history add, update and delete calls go straight to storage.
 * Both write methods validate each value with CheckCanSave, set it with SetOnly, then Push it onto
 * the queue; the queue later calls WritePropertiesToDb with a batch and, going by the method's own
 * comment, retries after about a second when it returns Retry. The history methods first mark
 * every affected property's values to reload, then call storage. Dispose stops the queue.
 */
using Valnevia.Services.Space.Extensions;
using Microsoft.Extensions.Logging;
using Valnevia.Data.Queues;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space.Writers;

internal class PropertyWriter<O, P, L>: IDisposable
    where O : SpaceObject
    where P : Property
    where L : Link
{
    /// <summary>
    /// Upper bound on how many properties the queue hands to WritePropertiesToDb in one batch.
    /// </summary>
    private const int MaxPacketSize = 10000;
    private readonly WriterContext<O, P, L> _context;
    private readonly BatchProcessingUniqueQueue<P, int> _processingQueue;
    private bool _disposed;

    public PropertyWriter(WriterContext<O, P, L> context)
    {
        _context = context ?? throw new ArgumentNullException(nameof(context));
        // The queue is built with GetPropertyId as its key selector, so queued items are
        // identified by property Id.
        _processingQueue = new BatchProcessingUniqueQueue<P, int>(
            WritePropertiesToDb,
            GetPropertyId,
            MaxPacketSize,
            TimeSpan.FromMilliseconds(1000),
            _context.Context.IsPropertyQueueEmpty,
            true);
    }

    /// <summary> Внести изменения в свойство объекта </summary>
    public void WriteProperty(object source, P property, object newValue, Quality newQuality, DateTimeOffset newTimestamp)
    {
        // Validation runs before SetOnly, so a rejected value leaves the property unchanged.
        if (!CheckCanSave(property, newValue, out var err))
        {
            throw new Exception("Ошибка при сохранеии свойства типа " + property.Definition.Name + ":" + err);
        }
        property.SetOnly(source, newValue, newQuality, newTimestamp);
        // The new value is already set in memory; this only decides whether it is also queued for
        // storage.
        if (NeedSaveToDb(property))
        {
            _processingQueue.Push(property);
        }
    }

    private static bool NeedSaveToDb(P property)
    {
        var type = property.Definition.Type;
        // For these two definition type codes, a property owned by an agent or logical channel
        // stays in memory only; every other property is saved.
        if ((int)type == 278 || (int)type == 646)
        {
            if (property.Owner.IsAgent() || property.Owner.IsLogicalChannel())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary> Можно ли сохранить в БД свойство property со значением v </summary>
    private static bool CheckCanSave(P property, object v, out string err)
    {
        err = null;
        // Blob properties skip the length limit; for others a string of 4001 characters is
        // rejected and one of 4000 passes.
        if (!property.Definition.IsBlob())
        {
            if (v is string s && s.Length > 4000)
            {
                err = "Нельзя сохранять в свойство строку длинее 4000";
                return false;
            }
        }
        return true;
    }

    /// <summary>  Внести изменения в свойства объекта </summary>
    public void WriteProperties(object source, params (P, object, Quality, DateTimeOffset)[] updates)
    {
        foreach (var u in updates)
        {
            var property = u.Item1;
            var newValue = u.Item2;
            var newQuality = u.Item3;
            var newTimestamp = u.Item4;
            // Null entries are skipped; entries before a failing one stay applied and queued when
            // a later one throws.
            if (property == null) continue;
            if (!CheckCanSave(property, newValue, out var err))
            {
                throw new Exception("Ошибка при сохранеии свойства типа " + property.Definition.Name + ":" + err);
            }
            property.SetOnly(source, newValue, newQuality, newTimestamp);
            // Unlike WriteProperty, each property here is queued without the NeedSaveToDb filter.
            _processingQueue.Push(property);
        }
    }

    /// <summary> Добавить значения свойства в историю </summary>
    public void AddToHistory(params PropertyHistoryItem<P>[] updates)
    {
        // mark values to reload
        foreach (var item in updates)
        {
            // Marking happens before the storage call, so properties are marked even if that call
            // throws.
            item.Property.MarkValuesToReload();
        }

        // ToArray runs the Select at once, so storage gets a finished array rather than a lazy
        // sequence.
        _context.Context.Storage.AddHistoryProperty(updates
            .Select(u => new PropertyHistory(u.Property.Id, u.Value, u.Quality, u.Timestamp))
            .ToArray()); // force execute
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        Dispose(disposing: true);
    }

    /// <summary> Обновить историю </summary>
    public void UpdateHistory(params PropertyHistoryItemUpdate<P>[] updates)
    {
        // mark values to reload
        foreach (var item in updates)
        {
            item.Property.MarkValuesToReload();
        }

        _context.Context.Storage.UpdatePropertiesHistory(updates.Select(ToUpdatePropertyHistoryArgs));
    }

    /// <summary> Удалить значения свойств из истории </summary>
    public int Delete(params PropertyHistoryItemId<P>[] what)
    {
        // mark values to reload
        foreach (var item in what)
        {
            item.Property.MarkValuesToReload();
        }

        return _context.Context.Storage.RemoveFromPropertyHistory(what.Select(w => new Valnevia.Space.Storage.PropertyHistoryItemId(w.Property.Id, w.Timestamp)));
    }

    /// <summary>
    /// _disposed makes repeated Dispose calls stop the queue only once.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                _processingQueue.Stop();
            }

            _disposed = true;
        }
    }

    private UpdatePropertyHistoryArgs ToUpdatePropertyHistoryArgs(PropertyHistoryItemUpdate<P> arg)
    {
        return new UpdatePropertyHistoryArgs(
                                arg.Property.Id,
                                arg.Timestamp,
                                arg.Property.ToCanonicalType(arg.NewValue),
                                arg.NewQuality,
                                arg.NewTimestamp);
    }

    private QueueItemAction WritePropertiesToDb(IEnumerable<P> properties, int tryNumber)
    {
        try
        {
            // Properties that are zombies, or whose owner is, are left out of the write and
            // dropped with the batch.
            var list = properties.Where(p => !p.IsZombi && !p.Owner.IsZombi).ToList();
            try
            {
                _context.Context.Storage.UpdateProperties(list.Select(ToUpdateProperty));
                return QueueItemAction.Drop;
            }
            catch (Exception ex)
            {
                // Subscribers get only the filtered list, and the rethrow sends control to the
                // outer catch, which logs and returns Retry.
                _context.SpaceEvents.RaisePropertyWriteToDbFailed(this, new PropertyWriteToDbFailedEventArgs<P>(ex, [.. list]));
                throw;
            }
        }
        catch (Exception exc)
        {
            _context.Logger.LogError(exc, $"Сбой при обработке очереди записи свойств адресного пространства");
            // Any failure, including one raised while filtering, asks the queue to retry the
            // batch.
            return QueueItemAction.Retry; // если какая-либо ошибка то через 1 сек 
        }
    }

    private UpdatePropertyArgs ToUpdateProperty(P property)
    {
        return new UpdatePropertyArgs(
                    property.Owner.Id,
                    property.Type(),
                    property.Value,
                    property.Quality,
                    property.Timestamp,
                    property.Id);
    }

    /// <summary>
    /// Key selector for the queue.
    /// </summary>
    private int GetPropertyId(P property)
    {
        return property.Id;
    }
}
