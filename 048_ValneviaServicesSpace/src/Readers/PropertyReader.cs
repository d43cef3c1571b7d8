using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;
using Valnevia.Utils.Extensions;

namespace Valnevia.Services.Space.Readers
{
	/// <summary>
	///     Чтение свойств из хранилища пространства.
	/// </summary>
	/// <typeparam name="O">Тип объектов.</typeparam>
	/// <typeparam name="P">Тип свойств объектов.</typeparam>
	/// <typeparam name="L">Тип связей между объектами.</typeparam>
	internal class PropertyReader<O, P, L>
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
		public PropertyReader(ReaderContext<O, P, L> readerContext)
		{
			_readerContext = readerContext ?? throw new ArgumentNullException(nameof(readerContext));
		}

		/// <summary>
		///     Загрузить свойства объектов из хранилища.
		/// </summary>
		/// <returns>Число загруженных объектов с их свойствами.</returns>
		public int LoadProperties(IEnumerable<O> objects)
		{
			if ( objects is null )
			{
				throw new ArgumentNullException(nameof(objects));
			}

			var objst = Stopwatch.StartNew();
			// Only non-null objects without loaded properties are kept. Distinct runs before
			// ToDictionary, so the same instance passed twice does not throw; two different
			// instances with the same Id still would.
			var unloadedObjects = objects.NonDefault()
				.Where(o => !o.IsPropertiesLoaded)
				.Distinct()
				.ToDictionary(o => o.Id);
			// The count is taken before any removals, so the return value counts every object
			// handled, including those that got an empty property set.
			var count = unloadedObjects.Count;
			if ( count == 0 )
			{
				return 0;
			}

			// The stopwatch is paused around the storage call, so processing time excludes the
			// time counted separately as storage and SQL time.
			objst.Stop();
			IReadOnlyList<ObjectProperty> propertiesData = Storage.GetProperties(unloadedObjects.Keys);
			_readerContext.Context.ThreadLocalStatistics.AddToTimeIdDal(Storage.ThreadLocalInProcessingTime);
			_readerContext.Context.ThreadLocalStatistics.AddToTimeInSqlQuery(Storage.ThreadLocalInSqlTime);
			objst.Start();
			var begin = 0;
			// This relies on storage returning the properties grouped by owner, with each owner's
			// rows adjacent. If one owner's rows were split, the second group would find the owner
			// already removed and be skipped.
			while ( GetNextRange(propertiesData, ref begin, out var end) )
			{
				var ownerId = propertiesData[begin].OwnerId;
				// Rows whose owner was not requested are skipped.
				if ( unloadedObjects.TryGetValue(ownerId, out var @object) )
				{
					var properties = propertiesData.Range(begin, end - begin)
						.Select(p => SafeCreateProperty(p, @object))
						.NonDefault()
						.OrderBy(p => p.Type())
						.ToArray();
					AssignAndCache(@object, properties);
					unloadedObjects.Remove(ownerId);
				}

				begin = end;
			}

			// Objects with no rows in storage get an empty array, so they are marked loaded and
			// are not queried again.
			FillNoProperties(unloadedObjects.Values);
			objst.Stop();
			_readerContext.Context.ThreadLocalStatistics.AddToTimeInProcessing(objst.Elapsed);
			return count;
		}

		/// <summary>
		///     Загрузить свойства объектов из хранилища.
		/// </summary>
		/// <returns>Число загруженных объектов с их свойствами.</returns>
		public int LoadAllProperties(IEnumerable<O> allObjects)
		{
			if ( allObjects is null )
			{
				throw new ArgumentNullException(nameof(allObjects));
			}

			var objst = Stopwatch.StartNew();
			var unloadedObjects = allObjects.NonDefault().Where(o => !o.IsPropertiesLoaded).Distinct().ToDictionary(o => o.Id);
			var count = unloadedObjects.Count;
			if ( count == 0 )
			{
				return 0;
			}

			objst.Stop();
			// This reads every property in storage, not just those of the given objects; rows of
			// other owners are skipped below.
			IReadOnlyList<ObjectProperty> propertiesData = Storage.GetAllProperties();
			_readerContext.Context.ThreadLocalStatistics.AddToTimeIdDal(Storage.ThreadLocalInProcessingTime);
			_readerContext.Context.ThreadLocalStatistics.AddToTimeInSqlQuery(Storage.ThreadLocalInSqlTime);
			objst.Start();
			var begin = 0;
			while ( GetNextRange(propertiesData, ref begin, out var end) )
			{
				var ownerId = propertiesData[begin].OwnerId;
				if ( unloadedObjects.TryGetValue(ownerId, out var @object) )
				{
					var properties = propertiesData.Range(begin, end - begin)
						.Select(p => SafeCreateProperty(p, @object))
						.NonDefault()
						.ToArray();
					AssignAndCache(@object, properties);
					unloadedObjects.Remove(ownerId);
				}

				begin = end;
			}

			FillNoProperties(unloadedObjects.Values);
			objst.Stop();
			_readerContext.Context.ThreadLocalStatistics.AddToTimeInProcessing(objst.Elapsed);
			return count;
		}


		/// <summary>
		/// This finds the half-open range [begin, end) of consecutive rows with the same OwnerId.
		/// For example, with owners 5,5,7 and begin=0, it gives end=2. It returns false once begin
		/// reaches the end of the list.
		/// </summary>
		private bool GetNextRange(IReadOnlyList<ObjectProperty> properties, ref int begin, out int end)
		{
			if ( begin >= properties.Count )
			{
				end = begin;
				return false;
			}

			end = begin + 1; // в свойствах всегда есть хотя бы 1 структурное - судим по нему.
			var ownerId = properties[begin].OwnerId;
			while ( end < properties.Count )
			{
				if ( properties[end].OwnerId != ownerId )
				{
					break;
				}

				end++;
			}

			return true;
		}

		/// <summary>
		///     Загружает историю свойства.
		/// </summary>
		/// <param name="property">Свойство.</param>
		/// <returns>История свойства-значений.</returns>
		public PropertyValue[] LoadValues(P property)
		{
			var values = Storage.GetPropertiesHistory(new[] { property.Id })
				.Select(p => ToPropertyData(property, p))
				.ToArray();
			property.AssignHistoricalValues(values);
			return values;
		}

		/// <summary>
		///     Загружает историю свойств.
		/// </summary>
		/// <param name="properties">Набор свойства.</param>
		/// <returns>История свойств.</returns>
		public PropertyValue[] LoadValues(IEnumerable<P> properties)
		{
			var propDic = properties.Distinct().ToDictionary(p => p.Id);
			// propDic[d.Id] assumes storage returns only the requested ids; any other id would
			// throw KeyNotFoundException.
			var values = Storage.GetPropertiesHistory(propDic.Keys).Select(d => ToPropertyData(propDic[d.Id], d)).ToArray();
			// The cast gives back the P instances keyed in propDic, so each property receives only
			// its own history. A property with no history rows is not reassigned at all.
			foreach ( var grouping in values.GroupBy(v => v.Property as P) )
			{
				grouping.Key.AssignHistoricalValues(grouping.ToArray());
			}

			return values;
		}

		/// <summary>
		///     Получить свойства объектов пространства по идентификаторам.
		/// </summary>
		/// <param name="ids">Идентификаторы свойств.</param>
		/// <returns>Свойства объектов пространства по идентификаторам.</returns>
		public IReadOnlyList<P> GetPropertiesByIds(IEnumerable<int> ids)
		{
			var loaded = new List<P>();
			var loadList = new List<int>();

			foreach ( var id in ids )
			{
				var property = _readerContext.Cache.GetProperty(id);

				if ( property is null )
				{
					loadList.Add(id);
				}
				else
				{
					loaded.Add(property);
				}
			}

			if ( loadList.Count != 0 )
			{
				// Uncached properties are found through their owners: the owners are loaded, then
				// their properties are loaded, and the requested ids are picked out.
				var objectsIds = Storage.GetPropertiesOwners(loadList);
				var objects = _readerContext.Reader.LoadObjects(objectsIds);
				_readerContext.Reader.LoadProperties(objects);
				// Requested ids that do not belong to any loaded owner are silently missing from
				// the result, and the cached entries come first.
				var alt = objects.SelectMany(o => o.Properties.Where(p => loadList.Contains(p.Id)))
					.Cast<P>();
				loaded.AddRange(alt);
			}

			return loaded;
		}

		/// <summary>
		///     Получить верхние свойства объектов пространства по типу свойства.
		/// </summary>
		/// <param name="propertyType">Типа свойств.</param>
		/// <returns>Свойства объектов пространства по идентификаторам.</returns>
		public IReadOnlyList<P> GetPropertiesByType(PropertyType propertyType)
		{
			return _readerContext.Cache.GetPropertiesByType(propertyType);
		}

		/// <summary>
		///     Загружает свойства объекта.
		/// </summary>
		/// <param name="object">Объект пространства.</param>
		public void LoadProperties(O @object, Stopwatch timeInSqlQueries = null)
		{
			if ( @object is null )
			{
				throw new ArgumentNullException(nameof(@object));
			}

			if ( @object.IsPropertiesLoaded )
			{
				return;
			}

			// The optional stopwatch measures only the storage call, not building the properties.
			timeInSqlQueries?.Start();
			var propertiesData = Storage.GetProperties(@object.Id);
			timeInSqlQueries?.Stop();
			var properties = propertiesData.Select(p => SafeCreateProperty(p, @object))
				.NonDefault()
				.OrderBy(p => p.Type())
				.ToArray();

			AssignAndCache(@object, properties);
		}

		#region Helpers

		/// <summary>
		///     Заполняет объекты без свойств пустыми массивами свойств.
		/// </summary>
		/// <param name="objects">Объекты пространства без свойств.</param>
		private void FillNoProperties(IEnumerable<O> objects)
		{
			foreach ( var @object in objects )
			{
				AssignAndCache(@object, NoProperties);
			}
		}

		/// <summary>
		///     Массив свойств для пустого объекта.
		/// </summary>
		private static readonly P[] NoProperties = new P[0];

		/// <summary>
		///     Присваивает свойства объекту и кэширует их.
		/// </summary>
		/// <param name="object">Объект пространства.</param>
		/// <param name="properties">Свойства объекта.</param>
		private void AssignAndCache(O @object, P[] properties)
		{
			// The properties are cached before being assigned to the owner. The array passed to
			// Assign is the one given here, not whatever AddOrGet returns.
			_readerContext.Cache.AddOrGet(properties);
			@object.Assign(properties);
		}

		/// <summary>
		///     Создает объект свойства безопасным способом (т.е. с обработкой исключений).
		/// </summary>
		/// <param name="data">Загруженные данные свойства.</param>
		/// <param name="owner">Владелец свойства.</param>
		private P SafeCreateProperty(ObjectProperty data, O owner)
		{
			try
			{
				return _readerContext.Context.CreateProperty(data, owner);
			}
			catch ( PropertyException e ) // Ошибка при создании свойства (скорей всего не читается значение)
			{
				// A PropertyException means the value could not be read. When AutoCleanGarbage is
				// set, the property row is deleted from storage; either way the property is
				// dropped from the result.
				if ( _readerContext.Context.AutoCleanGarbage )
				{
					_readerContext.Logger.LogError(e, "Свойство будет удалено!");
					_readerContext.Context.Storage.RemoveProperties(new[] { data.Id });
				}
			}
			catch ( Exception e ) // Ошибка при создании свойства (что-то структурное)
			{
				_readerContext.Logger.LogError(e, "Сбой при попытке создать экземпляр свойства id={0}, type={1} для объекта id={2}, name={3}",
					data.Id, (PropertyType)data.DefinitionId, owner.Id, owner.Name);
			}

			return default;
		}

		/// <summary>
		///     Создает данные свойства.
		/// </summary>
		/// <param name="property">Собственник свойства.</param>
		/// <param name="data">Данные об исторических значениях свойства.</param>
		/// <returns>Созданные данные.</returns>
		private PropertyValue ToPropertyData(P property, PropertyHistory data)
		{
			// Normalization uses the definition of the property, with false passed as the second
			// argument.
			return new PropertyValue(property,
				data.Value.NormalizeValue(property.Definition, false),
				data.Quality,
				data.Timestamp);
		}

		#endregion

		#region Convert To Wrapper

		private IReadOnlySpaceStorage Storage => _readerContext.Context.Storage;

		#endregion
	}
}
