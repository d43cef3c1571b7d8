using Valnevia.Services.Space.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Readers;
using Valnevia.Services.Space.Writers;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using Valnevia.Utils.Extensions;
using Microsoft.Extensions.Logging;

namespace Valnevia.Services.Space
{
    /// <summary>
    /// Базовый класс для работы с адресным пространством
    /// единый интерфейс работы из прикладной программы с методами использующимся в классах записи и чтения
    /// </summary>
    public class AddressSpaceBase<O, P, L> : IAddressSpace<O, P, L>
        where O : SpaceObject
        where P : Property
        where L : Link

    {
        /// <summary>
        /// Holds the root objects, or null while they are not loaded yet. GetRoots loads them on
        /// first access and ClearCache resets the field to null. Every change swaps in a whole new
        /// array and never edits the existing one in place, so a reader that already holds an array
        /// keeps a consistent snapshot.
        /// </summary>
        private volatile O[] _roots;

        /// <summary>
        /// Очищает кэш
        /// </summary>
        public void ClearCache()
        {
            // The cache and the root list are reset together. The next Roots access then loads
            // roots from the database again, instead of returning instances that are no longer
            // cached.
            Cache.Clear();
            _roots = null;
        }
        /// <summary>
        /// Пишет новое значение свойства в БД и обновляет его в кэше
        /// </summary>
        /// <param name="source">Источник события</param>
        /// <param name="property">Свойство</param>
        /// <param name="newValue">Новое значение свойства</param>
        /// <param name="newQuality">Новое качество свойства</param>
        /// <param name="newTimestamp">Новый таймштамп значения свойства</param>
        public void UpdateProperty(object source, P property, object newValue, Quality newQuality, DateTimeOffset newTimestamp)
        {
            // A single update is passed on as a one-element batch, so single and batch updates
            // follow the same write and event path.
            UpdateProperties(source, (property, newValue, newQuality, newTimestamp));
        }

        /// <summary>
        /// Пишет новые значения свойств в БД и обновляет их в кэше
        /// </summary>
        /// <param name="source">Источник события</param>
        /// <param name="updates">Новые значение свойств</param>
        public void UpdateProperties(object source, params (P Property, object Value, Quality Quality, DateTimeOffset Time)[] updates)
        {
            // Value, quality and timestamp travel together as one tuple per property, so one entry
            // in the array describes one complete change.
            PropertyHistorian.UpdateProperties(source, updates);
        }

        /// <summary>
        /// Устанавливает и применяет новое имя для объектов
        /// </summary>
        /// <param name="source">Источник события <see cref="IAddressSpace{O,P,L}"/></param>
        /// <param name="updates">Новые имена объектов</param>
        /// <exception cref="ArgumentNullException">Если <paramref name="updates"/> равен null</exception>
        public void Rename(object source, params (O, string)[] updates)
        {
            Writer.Rename(source, updates);
        }

        /// <summary>
        /// Создает новый экземпляр объекта в базе и возвращает
        /// </summary>
        /// <param name="where">Родительский объект нового объекта</param>
        /// <param name="what">Определение создаваемого объекта</param>
        /// <returns></returns>
        public O AddObject(O where, IObjectDefinition what)
        {
            // The writer stores the object first. Only after it returns does the root list change,
            // so a failed write leaves the roots untouched.
            var o = Writer.Add(where, what);
            // Only an object created without a parent is registered as a root. AddRootInstance
            // throws ObjectDefinitionException if that object is not of root type, and by then it
            // is already stored.
            if (where == null)
            {
                AddRootInstance(o);
            }

            return o;
        }

        /// <summary>
        /// Создает набор новых объектов в одной транзакции с одинаковым родительским объектом
        /// </summary>
        /// <param name="where">Родительский объект создаваемых объектов</param>
        /// <param name="what">Определение создаваемых объектов</param>
        /// <returns>Новые объекты</returns>
        public IReadOnlyList<O> AddObjects(O where, IEnumerable<IObjectDefinition> what)
        {
            var os = Writer.Add(where, what);
            // All objects in the batch share one parent, so one null check decides for the whole
            // batch. With a null parent, every created object must be of root type or
            // AddRootInstance throws.
            if (where == null)
            {
                foreach (var o in os)
                {
                    AddRootInstance(o);
                }
            }

            return os;
        }

        /// <summary>
        /// Создает набор новых объектов в одной транзакции с одинаковым родительским объектом
        /// </summary>
        /// <param name="where">Родительский объект создаваемых объектов</param>
        /// <param name="what">Определения создаваемых объектов с параметрами изменяемых свойств</param>
        /// <returns>Новые объекты</returns>
        public IReadOnlyList<O> AddObjects(O where, params (IObjectDefinition Definition, string Name, PropertyArgs[] PropertyArgs)[] what)
        {
            var os = Writer.Add(where, what);
            if (where == null)
            {
                foreach (var o in os)
                {
                    AddRootInstance(o);
                }
            }

            return os;
        }

        /// <summary>
        /// Создает набор новых объектов в одной транзакции с одинаковым родительским объектом
        /// </summary>
        /// <param name="where">Родительский объект создаваемых объектов</param>
        /// <param name="what">Определения создаваемых объектов с параметрами изменяемых свойств</param>
        /// <returns>Новые объекты</returns>
        public IReadOnlyList<O> AddObjects(O where, params (IObjectDefinition Definition, string Name, PropertyArgs[] PropertyArgs, double Coef, TimeInterval Interval)[] what)
        {
            var os = Writer.Add(where, what);
            if (where == null)
            {
                foreach (var o in os)
                {
                    AddRootInstance(o);
                }
            }

            return os;
        }

        /// <summary>
        /// Создает набор новых объектов в одной транзакции с переменным родительским объектом
        /// </summary>
        /// <param name="what">Определения создаваемых объектов с параметрами изменяемых свойств</param>
        /// <returns>Новые объекты</returns>
        public IReadOnlyList<O> AddObjects(params AddSpaceObjectsArgs<O>[] what)
        {
            // Here each item may have its own parent. Root status is therefore judged per object
            // by the absence of incoming links, not by a parent argument.
            var os = Writer.Add(what);
            foreach (var o in os)
            {
                // An object with no incoming links is registered as a root. It must then be of
                // root type, otherwise AddRootInstance throws.
                if (o.AllIncomingLinks.Count == 0)
                {
                    AddRootInstance(o);
                }
            }

            return os;
        }

        /// <summary>
        /// Создает набор новых свойств в одной транзакции
        /// </summary>
        /// <param name="what">Определения создаваемых свойств с параметрами изменяемых значений</param>
        /// <returns>Новые свойства</returns>
        public IReadOnlyList<P> AddProperties(params (O space, PropertyArgs[] props)[] what)
        {
            return Writer.AddProperties(what);
        }

        /// <summary>
        /// Добавляет записи с историческими значениями свойств в базу
        /// </summary>
        /// <param name="updates"></param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        public void AddToHistory(params PropertyHistoryItem<P>[] updates)
        {
            PropertyHistorian.AddToHistory(updates);
        }

        /// <summary>
        /// Обновляет записи с историческими значениями свойств в базе
        /// </summary>
        /// <param name="updates">Обновления записей исторических значений свойств</param>
        public void UpdateHistory(params PropertyHistoryItemUpdate<P>[] updates)
        {
            PropertyHistorian.UpdateHistory(updates);
        }

        /// <summary>
        /// Удаляет объект из базы, все вложенные объекты, а также все линки и свойства этих объектов
        /// </summary>
        /// <param name="what">Удаляемые объекты</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ObjectDefinitionException"></exception>
        public void Delete(params O[] what)
        {
            // Objects are deleted in the database before the root list changes. If the writer
            // throws, the roots stay as they were.
            Writer.Delete(what);
            foreach (var o in what)
            {
                // Only root-type objects are taken out of the root list. Other deleted objects
                // were never in it.
                if (o.Definition.Type == ObjectType.Root)
                {
                    DeleteRootInstance(o);
                }
            }
        }

        /// <summary>
        /// Удаляет записи исторических значений свойств из базы
        /// </summary>
        /// <param name="what">Удаляемые записи исторических значений свойств</param>
        /// <returns>Количество удаленных записей</returns>
        public int Delete(params PropertyHistoryItemId<P>[] what)
        {
            return PropertyHistorian.Delete(what);
        }

        /// <summary>
        /// Удаляет линки из базы, а также все их свойства
        /// </summary>
        /// <param name="what">Удаляемые линки</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Delete(params L[] what)
        {
            Writer.Delete(what);
        }

        /// <summary>
        /// Проставляет таймштамп удаления объекту
        /// </summary>
        /// <param name="what">Удаляемые объекты и таймштампы их удаления</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Deactivate(params (O Object, DateTimeOffset Time)[] what)
        {
            Writer.Deactivate(what);
        }

        /// <summary>
        /// Проставляет таймштамп удаления объекту
        /// </summary>
        /// <param name="what">Удаляемые линки и таймштампы их удаления</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Deactivate(params (L Link, DateTimeOffset Time)[] what)
        {
            Writer.Deactivate(what);
        }

        /// <summary>
        /// Добавляет заранее созданные в базе коэффициенты линка и таймштампы их действия к линкам
        /// </summary>
        /// <param name="updates">Обновления линков</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Add(params (L Link, DateTimeOffset TimeUpdated, DateTimeOffset TimeInstalled, double Coef)[] updates)
        {
            Writer.Add(updates);
        }

        /// <summary>
        /// Изменяет линки
        /// </summary>
        /// <param name="updates">Обновления линков</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Change(params (L Link, DateTimeOffset TimeUpdated, double? Coef, DateTimeOffset? TimeInstalled, DateTimeOffset? TimeUninstalled)[] updates)
        {
            Writer.Change(updates);
        }

        /// <summary>
        /// Изменяет линки
        /// </summary>
        /// <param name="times">Обновления линков</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Delete(params (L Link, DateTimeOffset TimeUpdated)[] times)
        {
            Writer.Delete(times);
        }

        /// <summary>
        /// Создает новые линки в одой транзакции
        /// </summary>
        /// <param name="updates">Объекты, для линков и их характеристики</param>
        /// <exception cref="ArgumentNullException"></exception>
        public IReadOnlyList<L> Link(params (O Source, O Target, double Coef, DateTimeOffset Installed, DateTimeOffset TimeUpdated)[] updates)
        {
            return Writer.Link(updates);
        }

        /// <summary>
        /// Возвращает очередь записи свойств
        /// </summary>
        public ManualResetEventSlim IsPropertyQueueEmpty => WriteContext.IsPropertyQueueEmpty;

        /// <summary>
        /// Догружает недостающие объекты из базы
        /// </summary>
        /// <param name="objects">Объекты, которым нужно догрузить свойства</param>
        /// <exception cref="ArgumentNullException"></exception>
        public int LoadProperties(IEnumerable<O> objects)
        {
            return Reader.LoadProperties(objects);
        }

        /// <summary>
        /// Возвращает количество всех объектов адресного пространства
        /// </summary>
        /// <returns></returns>
        public long GetObjectsCount()
        {
            return Reader.GetObjectsCount();
        }

        /// <summary>
        /// Возвращает объект из кэша или базы, или null для нулевого id
        /// </summary>
        /// <param name="id">Ид. объекта</param>
        /// <returns>Объект (в т.ч. со свойствами) или, если для нулевого id, null</returns>
        public O GetObjectById(int id)
        {
            return Reader.GetObjectById(id);
        }

        /// <summary>
        /// Возвращает объекты адресного пространства по множеству идентификаторов
        /// </summary>
        /// <param name="ids">Множество ид. объектов</param>
        /// <returns>Объекты с заполненными свойствами</returns>
        public IReadOnlyList<O> GetObjectsByIds(IEnumerable<int> ids)
        {
            return Reader.GetObjectsByIds(ids);
        }

        /// <summary>
        /// Возвращает объекты адресного пространства по множеству глобальных идентификаторов
        /// </summary>
        /// <param name="ids">Множество глоб. ид. объектов</param>
        /// <returns>Объекты с заполненными свойствами</returns>
        public IReadOnlyList<O> GetObjectsByGlobalIds(params Guid[] ids)
        {
            return Reader.GetObjectsByGlobalIds(ids);
        }

        /// <summary>
        /// Возвращает объекты адресного пространства по множеству типов
        /// </summary>
        /// <param name="types">Множество типов объектов</param>
        /// <returns>Объекты с заполненными свойствами</returns>
        public IReadOnlyList<O> GetObjectsByTypes(IEnumerable<ObjectConsts> types)
        {
            // Enum members are passed to the reader as their integer values.
            return Reader.GetObjectsByTypes(types.Cast<int>().ToList());
        }

        /// <summary>
        /// Возвращает объекты адресного пространства по типу
        /// </summary>
        /// <param name="type">Тип объекта</param>
        /// <returns>Объекты с заполненными свойствами</returns>
        public IReadOnlyList<O> GetObjectsByType(ObjectConsts type)
        {
            // A collection expression wraps the single type, so the one-type query reuses the
            // multi-type path.
            return GetObjectsByTypes([type]);
        }

        /// <summary>
        /// Возвращает линки адресного пространства по множеству идентификаторов
        /// </summary>
        /// <param name="ids">Множество ид. линков</param>
        /// <returns>Линки с заполненными свойствами</returns>
        public IReadOnlyList<L> GetLinksByIds(IEnumerable<int> ids)
        {
            return Reader.GetLinksByIds(ids);
        }

        /// <summary>
        /// Возвращает свойства адресного пространства по множеству идентификаторов
        /// </summary>
        /// <param name="ids">Множество ид. свойств</param>
        /// <returns>Свойства с заполненными историческими значениями</returns>
        public IReadOnlyList<P> GetPropertiesByIds(IEnumerable<int> ids)
        {
            return Reader.GetPropertiesByIds(ids);
        }

        /// <summary>
        /// Возвращает свойства адресного пространства по типу свойства
        /// </summary>
        /// <param name="propertyType">Тип свойства</param>
        /// <returns>Свойства с заполненными историческими значениями</returns>
        public IReadOnlyList<P> GetPropertiesByType(PropertyType propertyType)
        {
            return Reader.GetPropertiesByType(propertyType);
        }

        /// <summary>
        /// Догружает объекты рекурсивно
        /// </summary>
        /// <param name="startObjects">Объекты от которых стартует рекурсия</param>
        /// <param name="mode">Фильтрующий режим догрузки</param>
        /// <param name="loadDownDepth">Глубина догрузки подчиненных объектов</param>
        /// <param name="loadUpDepth">Глубина догрузки объектов, от которых зависят текущие объекты</param>
        /// <returns>Количество догруженных объектов</returns>
        public int LoadRecursive(IEnumerable<O> startObjects, LoadMode mode = LoadMode.All, int loadDownDepth = int.MaxValue, int loadUpDepth = 1)
        {
            // A new recursive reader is created for each call and shares this instance's reader
            // and read context. That way it works on the same cache as all other reads.
            var recursiveReader = new RecursiveReader<O, P, L>(Reader, ReadContext);
            // By default the load goes down without a depth limit and up only one level. It
            // includes children, links and properties.
            return recursiveReader.LoadRecursive(startObjects, mode, loadDownDepth, loadUpDepth);
        }

        public event EventHandler<ObjectsEventArgs<O>> ObjectsCreated;

        public event EventHandler<ObjectsEventArgs<O>> ObjectsChanged;

        public event EventHandler<ObjectsEventArgs<O>> ObjectsRemoved;

        public event EventHandler<PropertiesChangedEventArgs<P>> PropertiesChanged;

        public event EventHandler<LinksEventArgs<L>> LinksCreated;

        public event EventHandler<LinksEventArgs<L>> LinksRemoved;

        public event EventHandler<LinksEventArgs<L>> LinksChanged;

        public event EventHandler<ObjectsEventArgs<O>> ObjectsDeactivated;

        public event EventHandler<LinksEventArgs<L>> LinksDeactivated;

        public event EventHandler<PropertyHistoryEventArgs<P>> PropertyHistoryItemsAdded;

        public event EventHandler<PropertyHistoryUpdatedEventArgs<P>> PropertyHistoryUpdated;

        public event EventHandler<PropertyHistoryItemEventArgs<P>> PropertyHistoryItemsRemoved;

        public event EventHandler<PropertyWriteToDbFailedEventArgs<P>> PropertyWriteToDbFailed;

        protected ICache<O, P, L> Cache { get; private set; }

        protected ISpaceReader<O, P, L> Reader { get; private set; }

        protected ReadContext<O, P, L> ReadContext { get; private set; }

        private protected WriteContext<O, P, L> WriteContext { get; private set; }

        private protected ISpaceWriter<O, P, L> Writer { get; private set; }

        private protected PropertyHistorian<O, P, L> PropertyHistorian { get; private set; }

        public void RaiseObjectsCreated(object sender, ObjectsEventArgs<O> eventArgs)
        {
            eventArgs.Raise(sender, ref ObjectsCreated);
        }

        public void RaiseObjectsChanged(object sender, ObjectsEventArgs<O> eventArgs)
        {
            eventArgs.Raise(sender, ref ObjectsChanged);
        }

        public void RaiseObjectsRemoved(object sender, ObjectsEventArgs<O> eventArgs)
        {
            eventArgs.Raise(sender, ref ObjectsRemoved);
        }

        public void RaiseObjectsDeactivated(object sender, ObjectsEventArgs<O> eventArgs)
        {
            eventArgs.Raise(sender, ref ObjectsDeactivated);
        }

        public void RaiseLinksCreated(object sender, LinksEventArgs<L> eventArgs)
        {
            eventArgs.Raise(sender, ref LinksCreated);
        }

        public void RaiseLinksRemoved(object sender, LinksEventArgs<L> eventArgs)
        {
            eventArgs.Raise(sender, ref LinksRemoved);
        }

        public void RaiseLinksChanged(object sender, LinksEventArgs<L> eventArgs)
        {
            eventArgs.Raise(sender, ref LinksChanged);
        }

        public void RaisePropertiesChanged(object sender, PropertiesChangedEventArgs<P> eventArgs)
        {
            // Each property first raises its own change event. The space-wide PropertiesChanged
            // follows after all of them, so subscribers to the space event see properties whose
            // own handlers have already run.
            foreach (var change in eventArgs.Changes)
            {
                change.Property.RaiseChanged(sender, change);
            }
            eventArgs.Raise(sender, ref PropertiesChanged);
        }

        public void RaiseLinksDeactivated(object sender, LinksEventArgs<L> eventArgs)
        {
            eventArgs.Raise(sender, ref LinksDeactivated);
        }

        public void RaisePropertyHistoryItemsAdded(object sender, PropertyHistoryEventArgs<P> eventArgs)
        {
            eventArgs.Raise(sender, ref PropertyHistoryItemsAdded);
        }

        public void RaisePropertyHistoryUpdated(object sender, PropertyHistoryUpdatedEventArgs<P> eventArgs)
        {
            eventArgs.Raise(sender, ref PropertyHistoryUpdated);
        }

        public void RaiseRemovedFromPropertyHistory(object sender, PropertyHistoryItemEventArgs<P> eventArgs)
        {
            eventArgs.Raise(sender, ref PropertyHistoryItemsRemoved);
        }

        public void RaisePropertyWriteToDbFailed(object sender, PropertyWriteToDbFailedEventArgs<P> eventArgs)
        {
            eventArgs.Raise(sender, ref PropertyWriteToDbFailed);
        }

        public int LoadAllSpace()
        {
            throw new NotImplementedException("Требуется доработка метода");
        }

        /// <summary>
        /// Initialisation order matters. ReadContext and Cache must exist before the reader is
        /// built from them, and WriteContext before the writer. The writer also receives this
        /// instance so it can raise the change events. PropertyHistorian writes through that
        /// writer, so it is created last.
        /// </summary>
        protected void Init(ISpaceStorage storage, ISpaceDictionary dictionary, Delegates<O, P, L>.ObjectCreator objectCreator
            , Delegates<O, P, L>.PropertyCreator propertyCreator, Delegates<O, P, L>.LinkCreator linkCreator
            , Delegates<O, P, L>.GuidCreator guidCreator, ICache<O, P, L> cache, ILogger logger)
        {
            // The read and write contexts are separate objects built from the same storage,
            // creators and dictionary.
            ReadContext = new ReadContext<O, P, L>(storage, objectCreator, propertyCreator, linkCreator, dictionary);
            Cache = cache;
            Reader = new SpaceReader<O, P, L>(ReadContext, Cache, logger);
            WriteContext = new WriteContext<O, P, L>(storage, objectCreator, propertyCreator, linkCreator, dictionary, guidCreator);
            // The reader and the writer are given the same cache instance, so objects written here
            // are found by later reads.
            Writer = new SpaceWriter<O, P, L>(WriteContext, Cache, this, logger);
            PropertyHistorian = new PropertyHistorian<O, P, L>(Writer);

            Storage = storage;
        }

        /// <summary>
        /// Возвращает корневые объекты
        /// </summary>
        public IReadOnlyList<O> Roots => GetRoots();

        private IReadOnlyList<O> GetRoots()
        {
            // A CompareExchange with null as both value and comparand never changes the field. It
            // only reads it atomically.
            var instance = Interlocked.CompareExchange(ref _roots, null, null);
            if (instance != null)
            {
                return instance;
            }

            // The load runs without a lock. Several threads may load roots at the same time.
            instance = Reader.LoadRoots();
            // The loaded array is stored only if the field is still null, so the first completed
            // load wins.
            Interlocked.CompareExchange(ref _roots, instance, null);
            // The field is read again so that every caller returns the array that was actually
            // stored, even when its own load lost the race.
            return Interlocked.CompareExchange(ref _roots, null, null);
        }

        /// <summary>
        /// Возвращает список объектов, представляющих адресное пространство без привязки к физическому хранилищу
        /// </summary>
        public ISpaceDictionary Dictionary => ReadContext.Dictionary;

        /// <summary>
        /// This setting lives on the shared read context, so it applies to the reader and to
        /// recursive reads alike.
        /// </summary>
        public bool AutoCleanGarbage { get => ReadContext.AutoCleanGarbage; set => ReadContext.AutoCleanGarbage = value; }

        public ISpaceStorage Storage { get; private set; }

        protected void AddRootInstance(O root)
        {
            // Only root-type objects may enter the root list. Anything else throws
            // ObjectDefinitionException, carrying the object id and definition id.
            if (root.Definition.Type != ObjectType.Root)
            {
                throw new ObjectDefinitionException(string.Format(
                    Properties.Resources.ObjectIsNotRootType,
                    root.Id,
                    root.Definition.ID),
                    root.Definition.ID);
            }
            // GetRoots first makes sure the list is loaded. A copy with the new root appended is
            // then built.
            O[] current, newRoots;
            do
            {
                current = (O[])GetRoots();
                newRoots = current.AddItemToArray(root);
            }
            while (Interlocked.CompareExchange(ref _roots, newRoots, current) != current);
        }

        protected void DeleteRootInstance(O root)
        {
            // Removal has the same type rule as addition, so a non-root object throws here too.
            if (root.Definition.Type != ObjectType.Root)
            {
                throw new ObjectDefinitionException(string.Format(
                    Properties.Resources.ObjectIsNotRootType,
                    root.Id,
                    root.Definition.ID),
                    root.Definition.ID);
            }
            // Objects are compared by reference, so only the exact instance held in the list is
            // removed.
            O[] current, newRoots;
            do
            {
                current = (O[])GetRoots();
                newRoots = current.Where(r => r != root).ToArray();
            }
            while (Interlocked.CompareExchange(ref _roots, newRoots, current) != current);
        }

        internal static TimeIntervalWithK ToTimeInterval(LinkObjectFullInfo arg)
        {
            // Install time, uninstall time and coefficient are copied as they are into one
            // interval.
            return new TimeIntervalWithK(arg.TimeInstall, arg.TimeUninstall, arg.Coef);
        }
    }
}
