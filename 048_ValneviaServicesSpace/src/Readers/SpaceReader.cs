/*
 * SpaceReader builds one ReaderContext from the read context, cache, logger and itself, gives it
 * to an objects, a links and a properties reader, and forwards every public member to one of those
 * three. RecursiveReader works over any ISpaceReader and grows a start set level by level, first
 * down along outgoing links and then up along incoming links. Both passes share one visited set,
 * so an object reached by either pass is loaded and counted once.
 */
using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space.Readers
{
	/// <summary>
	///     Читатель пространства: объединяет чтение объектов, связей и свойств над общим кэшем.
	/// </summary>
	internal class SpaceReader<O, P, L> : ISpaceReader<O, P, L>
		where O : SpaceObject
		where P : Property
		where L : Link
	{
		private readonly ObjectsReader<O, P, L> _objects;
		private readonly LinksReader<O, P, L> _links;
		private readonly PropertyReader<O, P, L> _properties;

		public SpaceReader(ReadContext<O, P, L> context, ICache<O, P, L> cache, ILogger logger)
		{
			// The fields are still null at this point, so anything that calls back into this
			// reader while the three sub-readers are being built would find them unset.
			var readerContext = new ReaderContext<O, P, L>(context, cache, this, logger);
			_objects = new ObjectsReader<O, P, L>(readerContext);
			_links = new LinksReader<O, P, L>(readerContext);
			_properties = new PropertyReader<O, P, L>(readerContext);
		}

		public O[] LoadRoots() => _objects.LoadRoots();

		/// <summary>
		///     Загружает все объекты, затем их связи и свойства; возвращает число объектов.
		/// </summary>
		public int LoadAllSpace()
		{
			// Links and properties are loaded for exactly the array of objects loaded first; the
			// result counts only objects.
			var objects = _objects.LoadAllObjects();
			_links.LoadAllLinks(objects);
			_properties.LoadAllProperties(objects);
			return objects.Length;
		}

		public int LoadProperties(IEnumerable<O> objects) => _properties.LoadProperties(objects);

		public void LoadProperties(O @object) => _properties.LoadProperties(@object);

		public PropertyValue[] LoadValues(P property) => _properties.LoadValues(property);

		public PropertyValue[] LoadValues(IEnumerable<P> properties) => _properties.LoadValues(properties);

		public void LoadLinks(O @object) => _links.LoadLinks(@object);

		public void LoadLinks(IEnumerable<O> objects) => _links.LoadLinks(objects);

		public void LoadIncomingLinks(O @object) => _links.LoadIncomingLinks(@object);

		public void LoadIncomingLinks(IEnumerable<O> objects) => _links.LoadIncomingLinks(objects);

		public O[] LoadObjects(IEnumerable<int> ids) => _objects.LoadObjects(ids);

		public long GetObjectsCount() => _objects.GetObjectsCount();

		public O GetObjectById(int id) => _objects.LoadObject(id);

		public IReadOnlyList<L> GetLinksByIds(IEnumerable<int> ids) => _links.GetLinksByIds(ids);

		public IReadOnlyList<O> GetObjectsByIds(IEnumerable<int> ids) => _objects.LoadObjects(ids);

		public IReadOnlyList<O> GetObjectsByTypes(IEnumerable<int> definitionIds) => _objects.GetObjectsByTypes(definitionIds);

		public IReadOnlyList<P> GetPropertiesByIds(IEnumerable<int> ids) => _properties.GetPropertiesByIds(ids);

		public IReadOnlyList<P> GetPropertiesByType(PropertyType propertyType) => _properties.GetPropertiesByType(propertyType);

		public IReadOnlyList<O> GetObjectsByGlobalIds(Guid[] ids) => _objects.LoadObjects(ids);
	}

	/// <summary>
	///     Рекурсивная догрузка объектов: вниз по исходящим связям и вверх по входящим.
	/// </summary>
	internal class RecursiveReader<O, P, L>
		where O : SpaceObject
		where P : Property
		where L : Link
	{
		private readonly ISpaceReader<O, P, L> _reader;
		private readonly ReadContext<O, P, L> _context;

		public RecursiveReader(ISpaceReader<O, P, L> reader, ReadContext<O, P, L> context)
		{
			_reader = reader ?? throw new ArgumentNullException(nameof(reader));
			_context = context ?? throw new ArgumentNullException(nameof(context));
		}

		/// <summary>
		///     Догружает связи и свойства по режиму; возвращает число объектов, найденных сверх стартовых.
		/// </summary>
		public int LoadRecursive(IEnumerable<O> startObjects, LoadMode mode, int loadDownDepth, int loadUpDepth)
		{
			// Duplicates are dropped so the start count matches the visited set: from [a, a, b]
			// the length is 2 and visited is {a, b}; if the walks add c and d, the result is 4 − 2
			// = 2.
			var start = startObjects.Distinct().ToArray();
			var visited = new HashSet<O>(start);
			Walk(start, mode, loadDownDepth, visited, true);
			// The upward pass starts again from the start objects, not from what the downward pass
			// found, and skips anything that pass already reached.
			Walk(start, mode, loadUpDepth, visited, false);
			return visited.Count - start.Length;
		}

		private void Walk(O[] level, LoadMode mode, int depth, HashSet<O> visited, bool down)
		{
			var withDead = mode.HasFlag(LoadMode.LookInDeadObjects);
			// Levels count from 0 and loading comes before the depth test, so depth 0 loads only
			// the start objects and depth 2 also loads children and grandchildren; the loop ends
			// early when a level has no new objects.
			for (int i = 0; level.Length > 0; i++)
			{
				if (mode.HasFlag(LoadMode.Properties)) _reader.LoadProperties(level);
				// Going down, outgoing links are always loaded, and going up, incoming links are,
				// because the next level is built from them.
				if (mode.HasFlag(LoadMode.Links) || down) _reader.LoadLinks(level);
				if (mode.HasFlag(LoadMode.IncomingLinks) || !down) _reader.LoadIncomingLinks(level);
				if (i >= depth) break;

				// Dead links are skipped unless LookInDeadObjects is set; visited.Add both filters
				// out objects already seen and records new ones.
				level = level
					.SelectMany(o => down
						? o.AllLinks.Where(l => withDead || l.IsAlive()).Select(l => l.To)
						: o.AllIncomingLinks.Where(l => withDead || l.IsAlive()).Select(l => l.From))
					.Cast<O>()
					.Where(visited.Add)
					.ToArray();
			}
		}
	}
}
