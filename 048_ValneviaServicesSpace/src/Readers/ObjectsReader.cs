using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;
using Valnevia.Utils.Extensions;

namespace Valnevia.Services.Space.Readers
{
	/// <summary>
	///     Чтение объектов из хранилища пространства.
	/// </summary>
	/// <typeparam name="O">Тип объектов.</typeparam>
	/// <typeparam name="P">Тип свойств объектов.</typeparam>
	/// <typeparam name="L">Тип связей между объектами.</typeparam>
	internal class ObjectsReader<O, P, L>
		where O : SpaceObject
		where P : Property
		where L : Link
	{
		/// <summary>
		///     Контекст чтения пространства.
		/// </summary>
		private readonly ReaderContext<O, P, L> _readerContext;

		/// <summary>
		///     Читатель пространства.
		/// </summary>
		/// <param name="readerContext">Контекст чтения пространства.</param>
		public ObjectsReader(ReaderContext<O, P, L> readerContext)
		{
			_readerContext = readerContext ?? throw new ArgumentNullException(nameof(readerContext));
		}

		/// <summary>
		///     Получить количество объектов в базе данных.
		/// </summary>
		/// <returns></returns>
		public long GetObjectsCount()
			=> _readerContext.Context.Storage.GetObjectsCount();

		/// <summary>
		///     Загрузить корневые объекты пространства.
		/// </summary>
		/// <returns>Корневые объекты пространства.</returns>
		public O[] LoadRoots()
		{
			// Root records come straight from storage here; nothing is cached yet, so the whole
			// set is built before it is registered in the cache.
			var rootsData = _readerContext.Context.Storage.RootObjects();

			if ( _readerContext.Context.AutoCleanGarbage )
			{
				// DeleteWrongRoots is a lazy iterator, so nothing is removed from storage until
				// the query below enumerates it, and each wrong root is removed one at a time
				// during that pass.
				rootsData = DeleteWrongRoots(rootsData);
			}

			// Unknown types are filtered before creation, and a failed creation yields default,
			// which NonDefault drops, so the result can be shorter than the stored roots.
			var roots = rootsData.Where(_readerContext.Utils.IsKnownType)
				.Select(SafeCreateObject)
				.NonDefault()
				.ToArray();
			// The returned array holds the freshly built instances even if the cache already held
			// objects with the same ids.
			_readerContext.Cache.AddOrGet(roots);
			return roots;
		}

		/// <summary>
		///     Заргужает объект с заданным идентификатором.
		/// </summary>
		/// <param name="id">Идентификатор объекта.</param>
		/// <returns>Объект.</returns>
		public O LoadObject(int id)
		{
			var loaded = GetObjectFromCache(id);

			if ( loaded != null )
			{
				return loaded;
			}

			// A missing, unknown or unbuildable id gives an empty result, so this returns null
			// rather than throwing.
			return LoadObjects(new[] { id }).FirstOrDefault();
		}

		/// <summary>
		///     Загружает объекты по идентификаторам.
		/// </summary>
		public O[] LoadObjects(IEnumerable<int> ids)
		{
			// Ids are deduplicated before the cache lookup, so a repeated id costs one lookup and
			// one storage read. Cached objects come first in the result, then the newly loaded
			// ones, so the order of ids is not kept.
			var loaded = GetObjectsFromCache(ids.Distinct(), out var loadList);
			// Everything from this index onward was built just now and still has to go through the
			// cache.
			var origCount = loaded.Count;

			if ( loadList.Count == 0 )
			{
				return loaded.ToArray();
			}

			var goodAndBad = _readerContext.Context.Storage.GetObjects(loadList)
				.Partition(_readerContext.Utils.IsKnownType);
			// Only records of known types are built; the rest go to KillBadObjects and never reach
			// the result.
			loaded.AddRange(goodAndBad[true].Select(SafeCreateObject).NonDefault());
			// This runs after building the good records, so a storage removal cannot affect
			// objects already created in this call.
			KillBadObjects(goodAndBad);
			// Кэшируем все, что не было закэшировано.
			for ( var i = origCount; i < loaded.Count; i++ )
			{
				// AddOrGet may return an instance cached in the meantime, and that instance
				// replaces the new one so callers share a single object per id.
				loaded[i] = _readerContext.Cache.AddOrGet(loaded[i]);
			}

			return loaded.ToArray();
		}

		/// <summary>
		///     Загружает все объекты пространства.
		/// </summary>
		public O[] LoadAllObjects()
		{
			// Из-за того, что AddOrGet не гарантирует порядок выходных объектов - используем 2 отдельных ToArray для принудительного приведения порядка.
			return _readerContext.Context.Storage.GetAllObjects().Where(_readerContext.Utils.IsKnownType)
				.Select(SafeCreateObject)
				.NonDefault()
				.ToArray()
				.Select(ro => _readerContext.Cache.AddOrGet(ro))
				.ToArray();
		}

		/// <summary>
		///     Загружает объекты по идентификаторам.
		/// </summary>
		public O[] LoadObjects(Guid[] ids)
		{
			// Same flow as the int overload, keyed by Guid; cached objects come first in the
			// result.
			var loaded = GetObjectsFromCache(ids.Distinct(), out var loadList);
			var origCount = loaded.Count;

			if ( loadList.Count == 0 )
			{
				return loaded.ToArray();
			}

			var goodAndBad = _readerContext.Context.Storage.GetObjects(loadList)
				.Partition(_readerContext.Utils.IsKnownType);
			loaded.AddRange(goodAndBad[true].Select(SafeCreateObject).NonDefault());
			KillBadObjects(goodAndBad);
			// Кэшируем все, что не было закэшировано.
			for ( int i = origCount; i < loaded.Count; i++ )
			{
				loaded[i] = _readerContext.Cache.AddOrGet(loaded[i]);
			}

			return loaded.ToArray();
		}

		/// <summary>
		/// Objects found in the cache are reused, and only missing ones are built and cached, one
		/// at a time.
		/// </summary>
		public O[] GetObjectsByTypes(IEnumerable<int> definitionIds)
		{
			return _readerContext.Context.Storage.GetAliveObjectsByTypes(definitionIds)
				.Select(GetOrCreate)
				.NonDefault()
				.ToArray();
		}

		#region Helpers

		/// <summary>
		///     Удаляет неправильные корневые объекты.
		/// </summary>
		/// <param name="objectsData">Данные корневых объектов.</param>
		/// <returns>Перечисление данных об объектах без проблемных.</returns>
		private IEnumerable<ObjectInfo> DeleteWrongRoots(IEnumerable<ObjectInfo> objectsData)
		{
			// Each record is checked against the dictionary: one with no definition, or whose
			// definition is not of the root category, is removed from storage permanently and not
			// yielded.
			foreach ( var objectInfo in objectsData )
			{
				var definition = _readerContext.Context.Dictionary.GetObjectByID(objectInfo.DefinitionId);
				if ( definition is null )
				{
					if ( _readerContext.Logger.IsEnabled(LogLevel.Warning) )
					{
						_readerContext.Logger.LogWarning("Удаляем из базы объект более недопустимый по справочнику: '{Name}' id={Id}", objectInfo.Name, objectInfo.Id);
					}
					_readerContext.Context.Storage.RemoveObjectsForever(new[] { objectInfo.Id });
				}
				else
				{
					if ( definition.Type == ObjectType.Root )
					{
						yield return objectInfo;
					}
					else
					{
						if ( _readerContext.Logger.IsEnabled(LogLevel.Warning) )
						{
							_readerContext.Logger.LogWarning("Удаляем корень из базы, так как он им не является: '{Name}' id={Id}", objectInfo.Name, objectInfo.Id);
						}
						_readerContext.Context.Storage.RemoveObjectsForever(new[] { objectInfo.Id });
					}
				}
			}
		}

		/// <summary>
		/// This checks the cache first, so an existing object is never rebuilt. If creation fails,
		/// AddOrGet receives default.
		/// </summary>
		private O GetOrCreate(ObjectInfo objectInfo)
		{
			// Может получиться так. что в момент создания объекта кэш уже содержит проинициализированный объект, значит берём из кэша а не создаём.
			var loaded = _readerContext.Cache.GetObject(objectInfo.Id);
			if ( loaded != null )
			{
				return loaded;
			}

			return _readerContext.Cache.AddOrGet(SafeCreateObject(objectInfo));
		}

		private O SafeCreateObject(ObjectInfo data)
		{
			try
			{
				// Any exception from the creator delegate is logged and turned into default, so
				// one broken record does not stop a batch load.
				return _readerContext.Context.CreateObject.Invoke(data);
			}
			catch ( Exception e )
			{
				_readerContext.Logger.LogError(e, "Сбой при попытке создать экземпляр объекта id={0}, name={1}", data.Id, data.Name);
			}

			return default;
		}

		/// <summary>
		///     Пытается получить объект из кэша.
		/// </summary>
		/// <param name="id">Идентификатор объекта.</param>
		/// <returns>Объект из кэша или null.</returns>
		private O GetObjectFromCache(int id)
		{
			return _readerContext.Cache.GetObject(id);
		}

		/// <summary>
		///     Пытается загрузить объекты из кэша.
		/// </summary>
		/// <param name="ids">Идентификаторы загружаемых объектов.</param>
		/// <param name="loadList">Идентификторы объектов, которые нужно загрузить.</param>
		/// <returns>Загруженные объекты.</returns>
		private List<O> GetObjectsFromCache(IEnumerable<int> ids, out List<int> loadList)
		{
			var loaded = new List<O>();
			loadList = new List<int>();

			foreach ( var id in ids )
			{
				var obj = _readerContext.Cache.GetObject(id);

				if ( obj is null )
				{
					loadList.Add(id);
				}
				else
				{
					loaded.Add(obj);
				}
			}

			return loaded;
		}

		/// <summary>
		///     Пытается загрузить объекты из кэша.
		/// </summary>
		/// <param name="ids">Идентификаторы загружаемых объектов.</param>
		/// <param name="loadList">Идентификторы объектов, которые нужно загрузить.</param>
		/// <returns>Загруженные объекты.</returns>
		private List<O> GetObjectsFromCache(IEnumerable<Guid> ids, out List<Guid> loadList)
		{
			var loaded = new List<O>();
			loadList = new List<Guid>();

			foreach ( var id in ids )
			{
				var obj = _readerContext.Cache.GetObject(id);

				if ( obj is null )
				{
					loadList.Add(id);
				}
				else
				{
					loaded.Add(obj);
				}
			}

			return loaded;
		}

		/// <summary>
		///     Уничтожает неподходящих объекты в хранилище.
		/// </summary>
		/// <param name="goodAndBad">Перечисление вспомогательного хранимого шаблоном, объектов инфо из хранилища.</param>
		private void KillBadObjects(ILookup<bool, ObjectInfo> goodAndBad)
		{
			// Unknown-type records are deleted only when AutoCleanGarbage is set; otherwise they
			// are just left out of the result.
			if ( _readerContext.Context.AutoCleanGarbage && goodAndBad[false].Any() )
			{
				var notKnown = goodAndBad[false];
				if ( _readerContext.Logger.IsEnabled(LogLevel.Warning) )
				{
					_readerContext.Logger.LogWarning("Удаляем из базы объекты более недопустимые по справочнику: {0}", string.Join("; ", notKnown));
				}
				// This deletes by id in one call for the whole batch.
				_readerContext.Context.Storage.RemoveObjectsForever(goodAndBad[false].Select(o => o.Id));
			}
		}

		#endregion
	}
}
