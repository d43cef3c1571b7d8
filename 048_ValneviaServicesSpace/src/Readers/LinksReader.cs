using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;
using Valnevia.Utils.Extensions;

namespace Valnevia.Services.Space.Readers
{
    /// <summary>
    /// Загрузчик ссылок
    /// </summary>
    internal class LinksReader<O, P, L> where O : SpaceObject
                                        where P : Property
                                        where L : Link
    {
        /// <summary>
        /// Контекст загрузки
        /// </summary>
        private readonly ReaderContext<O, P, L> _readerContext;

        /// <summary>
        /// Конструктор
        /// </summary>
        public LinksReader(ReaderContext<O, P, L> readerContext)
        {
            _readerContext = readerContext ?? throw new ArgumentNullException(nameof(readerContext));
        }

        /// <summary>
        /// Загружает и кеширует от объектов ссылок к переданным объектам
        /// </summary>
        public void LoadIncomingLinks(O @object)
        {
			if (@object.IsIncomingLinksLoaded)
				return;

            LoadIncomingLinks(new [] { @object });
        }

        private static readonly LinkObjectFullInfo[][] NoLinks = new LinkObjectFullInfo[0][];

        /// <summary>
        /// Загружает и кеширует от объектов ссылок к переданным объектам
        /// </summary>
        public void LoadIncomingLinks(IEnumerable<O> objects)
        {
            if (objects == null) throw new ArgumentNullException(nameof(objects));

            // Objects already flagged as loaded are skipped, and Distinct keeps an object listed
            // twice from being assigned twice. If every object is loaded, storage is still queried
            // with an empty id array.
            var nonLoaded = objects.Where(o=>!o.IsIncomingLinksLoaded).Distinct().ToArray();
            
            // Storage can return several rows for one link, so rows are first grouped by LinkId
            // into one array per link. Those arrays are then grouped by the FromId of their first
            // row. For example, rows (link 7, from 1), (link 7, from 1) and (link 9, from 1)
            // become key 1 holding [[7,7],[9]].
            var objectsLinks = _readerContext.Context.Storage
                .GetLinksTo(nonLoaded.Select(o => o.Id).ToArray())
                .GroupBy(l => l.LinkId)
                .Select(g => g.ToArray())
                .GroupBy(l => l[0].FromId)
                .ToDictionary(g => g.Key, g => g.ToArray());

            var destinations = LoadLinksSources(objectsLinks.Values);

            // The false flag makes each link be built with the loaded object as its To end.
            AssignAndCache(nonLoaded, objectsLinks, destinations, false);
        }

        /// <summary>
        /// Загружает и кеширует ссылки к переданным объектам
        /// </summary>
        public void LoadLinks(O @object)
        {
			if (@object.IsLinksLoaded)
				return;

            LoadLinks(new [] { @object });
        }

		/// <summary>
        /// Загружает и кеширует ссылки к переданным объектам
        /// </summary>
        public void LoadLinks(IEnumerable<O> objects)
        {
            if (objects == null) throw new ArgumentNullException(nameof(objects));

            // Skipping loaded objects and removing duplicates keeps a link from being created and
            // assigned twice for the same object.
            var nonLoaded = objects.Where(o=>!o.IsLinksLoaded).Distinct().ToArray();
            
            var objectsIds = nonLoaded.Select(o => o.Id).ToArray();

            // The grouping is the same as for incoming links: one array per LinkId, keyed by the
            // FromId of its first row.
            var objectsLinks = _readerContext.Context.Storage
                .GetLinks(objectsIds)
                .GroupBy(l => l.LinkId)
                .Select(g => g.ToArray())
                .GroupBy(l => l[0].FromId)
                .ToDictionary(g => g.Key, g => g.ToArray());

            var destinations = LoadLinksDestinations(objectsLinks.Values);

            // The true flag makes each link be built with the loaded object as its From end.
            AssignAndCache(nonLoaded, objectsLinks, destinations, true);
        }

        /// <summary>
        /// Загружает все ссылки всех объектов, проставляет в них ссылки и заполняет кеш
        /// </summary>
        public void LoadAllLinks(IEnumerable<O> allObjects)
        {
            // All rows are grouped only by LinkId. Ends are resolved through allObjects, so a link
            // whose end is not in that sequence is logged and dropped.
            var objectsLinks = _readerContext.Context.Storage
                .GetAllLinks().ToArray()
                .GroupBy(l => l.LinkId)
                .Select(g => g.ToArray())
                .ToArray();

            // ToDictionary throws if allObjects contains the same Id twice.
            var objectsById = allObjects.ToDictionary(o => o.Id, o => o);

            AssignAndCacheAll(objectsLinks, objectsById);
        }

        /// <summary>
        /// Возвращает ссылки по их ид.
        /// </summary>
        public IReadOnlyList<L> GetLinksByIds(IEnumerable<int> ids)
        {
            // ссылки, которые удалось получить
            var result = new List<L>();

            // получение ссылок из кеша
            var notLoadedLinks = new List<int>();
            // Cached links are returned without touching storage. Only the ids that miss the cache
            // are fetched afterwards.
            foreach (var id in ids)
            {
                var link = _readerContext.Cache.GetLink(id);
                if (link == null)
                {
                    notLoadedLinks.Add(id);
                    continue;
                }

                result.Add(link);
            }

            if (notLoadedLinks.Count > 0)
            {
                var objectsLinks = _readerContext.Context.Storage
                    .GetLinksByLinksIds(notLoadedLinks)
                    .GroupBy(l => l.LinkId)
                    .Select(g => g.ToArray())
                    .ToArray();

                // Both ends of every fetched link are resolved, from the cache first and from
                // storage for the rest.
                var objectsById = LoadLinkedObjects(objectsLinks);

                var lks = AssignAndCacheAll(objectsLinks, objectsById);

                // The result holds cached links first and then fetched ones, so it does not follow
                // the order of ids. Ids that cannot be built are simply absent.
                result.AddRange(lks);
            }

            return result;
        }

        /// <summary>
        /// Назначает ссылки, полученные по количеству ссылок на объекты списка объектов
        /// Меняет флаги загрузки объектов
        /// Кеширует ссылки в глобальном кеше
        /// </summary>
        /// <param name="objectsLinks">Ссылки, полученные по количеству ссылок на объекты</param>
        /// <param name="objects">Объекты</param>
        /// Возвращает список всех созданных ссылок
        private L[] AssignAndCacheAll(LinkObjectFullInfo[][] objectsLinks, Dictionary<int, O> objects)
        {
            // 1. Создание объектов ссылок
            var links = objectsLinks
				.Select(link =>
				        {
				            O to = null;

				            // to is declared before the condition so that it can be checked after
				            // the && short-circuits. When from is missing, to stays null and only
				            // the from error is logged.
				            if (objects.TryGetValue(link[0].FromId, out var from) &&
				                objects.TryGetValue(link[0].ToId, out to))
								return SafeCreateLink(link[0], from, to, link);

				            if (from == null)
					            _readerContext.Logger.LogError("В кеше не найден from-объект ссылки, ид. объекта = {0}, ид. ссылки = {1}", link[0].FromId, link[0].LinkId);
				            else if (to == null)
                                _readerContext.Logger.LogError("В кеше не найден to-объект ссылки, ид. объекта = {0}, ид. ссылки = {1}", link[0].ToId, link[0].LinkId);

									// Null results from missing ends or failed creation are
									// removed by NonDefault before caching.
									return default(L);
                        })
				.NonDefault().ToArray();
            
            // здесь можно кешировать ссылки во всем кеше
            _readerContext.Cache.AddOrGet(links);

            // 2. Назначение ссылок объектам
            foreach (var group in links.GroupBy(l=>l.From))
            {
                var obj = group.Key;
                var objectLinks = group.ToArray();
                // Each object receives all of its outgoing links in one Assign call, with true
                // marking them as outgoing.
                obj.Assign(objectLinks, true);
            }

            foreach (var group in links.GroupBy(l => l.To))
            {
                var obj = group.Key;
                var objectLinks = group.ToArray();
                // The same link instances are then assigned to their To ends as incoming links, so
                // both ends share one instance.
                obj.Assign(objectLinks, false);
            }

            return links;
        }

        /// <summary>
        /// Назначает ссылки, полученные по количеству ссылок на объекты списка объектов
        /// Меняет флаги загрузки объектов
        /// Кеширует ссылки в глобальном кеше
        /// </summary>
        /// <param name="objects">Объекты</param>
        /// <param name="objectsLinks">Ссылки, полученные по количеству ссылок на объекты</param>
        /// <param name="destinations">Загруженные конечные объекты ссылок</param>
        /// <param name="outLinks">FALSE: Грузим входящие ссылки (LoadIncomingLinks); TRUE: Грузим исходящие ссылки (LoadLinks)</param>
        private void AssignAndCache(IEnumerable<O> objects,
                                    Dictionary<int, LinkObjectFullInfo[][]> objectsLinks, 
                                    Dictionary<int, O> destinations,
                                    bool outLinks)
        {
            // для каждого объекта
            foreach (var from in objects)
                // если объект имеет ссылки
                if (objectsLinks.TryGetValue(from.Id, out var linksInfo))
                    AssignAndCache(from, linksInfo, destinations, outLinks); // назначает ему ссылки
                else
                    AssignAndCache(from, NoLinks, destinations, outLinks); // иначе назначает пустые ссылки
        }

        /// <summary>
        /// Назначает ссылки, полученные по количеству ссылок к объекту
        /// Меняет флаги загрузки объекта
        /// </summary>
        private void AssignAndCache(O from, LinkObjectFullInfo[][] objectLinks, Dictionary<int, O> destinations, bool outLinks)
        {
            // создаются объекты ссылок
            var links =
                objectLinks
                .Select(ol => 
                        {
				            // ol[0] represents the whole link; the remaining rows of ol are passed
				            // on as linkTimes.
				            if (destinations.TryGetValue(ol[0].ToId, out var to))
					            return outLinks ? SafeCreateLink(ol[0], from, to, ol) 
                                                : SafeCreateLink(ol[0], to, from, ol);

				            // A missing destination is logged only when ToId is positive; ids of
				            // zero or below are dropped silently.
				            if (ol[0].ToId > 0)
								_readerContext.Logger.LogError("Целевой объект с id={0} не найден в словаре", ol[0].ToId);

									return default(L);
                        })
				.NonDefault()
                .ToArray();

            // Links are cached before Assign, so the cache already holds them when the object
            // receives them.
            _readerContext.Cache.AddOrGet(links);

            // объекту назначаются его ссылки
            from.Assign(links, outLinks);
        }

        /// <summary>
        /// Создает ссылку, в случае сбоя сообщает в журнал
        /// При этом ссылка удаляется из БД навсегда!
        /// Возвращает созданный экземпляра ссылки, либо null, если сбой
        /// </summary>
        private L SafeCreateLink(LinkObjectFullInfo info, O from, O to, LinkObjectFullInfo[] linkTimes)
        {
            try
            {
                // Any exception from CreateLink is caught here, so one bad link does not stop the
                // whole batch from loading.
                return _readerContext.Context.CreateLink(info, from, to, linkTimes);
            }
            catch (Exception ex)
            {
                _readerContext.Logger.LogError(ex, "Сбой при создании экземпляра ссылки с id={0} между объектами {1} id={2} и {3} id={4}", info.LinkId, from.Name, from.Id, to.Name, to.Id);
                // When AutoCleanGarbage is set, the link is permanently removed from storage as
                // well as being skipped.
                if (_readerContext.Context.AutoCleanGarbage)
                {
                    _readerContext.Logger.LogWarning("Автоматическое удаление связи из БД, более недопустимой по справочнику: {0}", info);
                    _readerContext.Context.Storage.RemoveLinksForever(new[] {info.LinkId});
                }
                // null is filtered out by the callers through NonDefault.
                return null;
            }
        }

        /// <summary>
        /// Возвращает загруженные конечные объекты ссылок (денормализованные свойства не заполняются)
        /// </summary>
        /// <param name="links">Ссылки с конечными объектами</param>
        private Dictionary<int, O> LoadLinksDestinations(IEnumerable<LinkObjectFullInfo[][]> links)
        {
            // конечные объекты ссылок
            var destinationsIds = links.SelectMany(l => l.Select(ll => ll[0].ToId)).Distinct().ToArray();

            // Cache hits avoid a load. Only the missing ids go to Reader.LoadObjects.
            var destinations = GetObjectsFromCache(destinationsIds, out var destinationNotInCache);
            if (destinationNotInCache.Count == 0)
                return destinations;

            // объекты не из кеша
            foreach (var loaded in _readerContext.Reader.LoadObjects(destinationNotInCache))
                destinations.Add(loaded.Id, loaded);

            return destinations;
        }

        /// <summary>
        /// Возвращает загруженные источники ссылок (денормализованные свойства не заполняются)
        /// </summary>
        /// <param name="links">Исходящие ссылки</param>
        private Dictionary<int, O> LoadLinksSources(IEnumerable<LinkObjectFullInfo[][]> links)
        {
            // конечные объекты ссылок
            var sourceIds = links.SelectMany(l => l.Select(ll => ll[0].ToId)).Distinct().ToArray();

            // The lookup is the same as for destinations: cache first, then load the missing ids.
            var sources = GetObjectsFromCache(sourceIds, out var sourcesNotInCache);
            if (sourcesNotInCache.Count == 0)
                return sources;

            // объекты не из кеша
            foreach (var loaded in _readerContext.Reader.LoadObjects(sourcesNotInCache))
                sources.Add(loaded.Id, loaded);

            return sources;
        }

        /// <summary>
        /// Возвращает соответствие ид объекта - загруженный объект
        /// Объекты не кешируются
        /// Денормализованные свойства не заполняются
        /// </summary>
        private Dictionary<int, O> LoadLinkedObjects(LinkObjectFullInfo[][] links)
        {
            // конечные объекты ссылок
            var objectsIds = links.Select(ll => ll[0].ToId).Concat(links.Select(ll=>ll[0].FromId)).Distinct().ToArray();

            var objects = GetObjectsFromCache(objectsIds, out var objectsNotInCache);
            if (objectsNotInCache.Count == 0) 
                return objects;

            // объекты не из кеша
            foreach (var loaded in _readerContext.Reader.LoadObjects(objectsNotInCache))
                objects.Add(loaded.Id, loaded);

            return objects;
        }

        /// <summary>
        /// Возвращает соответствие ид. объекта - объект, найденные в кеше
        /// Если объекта нет в кеше, то его ид. заносится в список notInCache
        /// </summary>
        private Dictionary<int, O> GetObjectsFromCache(IEnumerable<int> objectsIds, out List<int> notInCache)
        {
            // The indexer write means an id repeated in objectsIds is stored only once, but it is
            // still added to notInCache once for each repeat.
            var objectsFromCache = new Dictionary<int, O>();

            notInCache = new List<int>();

            // поиск объектов в кеше
            foreach (var id in objectsIds)
            {
                var obj = _readerContext.Cache.GetObject(id);
                if (obj == null)
                {
                    notInCache.Add(id);
                    continue;
                }

                objectsFromCache[id] = obj;
            }

            return objectsFromCache;
        }
    }
}
