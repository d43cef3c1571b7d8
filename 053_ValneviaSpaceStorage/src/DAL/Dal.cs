/*
 * Implements SQL Server storage for objects, the links between them with install and uninstall
 * history, typed properties with change history, blobs and meterings, sending its statements
 * through the injected ICrudWrapper. Reads either build WHERE text inline or pass id lists to
 * stored procedures as table-valued parameters built by DalUtils. Long inline IN lists are cut
 * into chunks of 8000 values, and bulk inserts into batches of 1000 rows. Inserts that need
 * generated keys read back extra output columns and match them to the inputs by natural key,
 * giving -1 where no key came back. Many list methods log a warning and return an empty result on
 * empty input.
 */
using Dapper;
using static Valnevia.Space.Storage.DAL.DbObjects;
using Microsoft.Data.SqlClient;
using Microsoft.Data.SqlClient.Server;
using Microsoft.Extensions.Logging;
using Valnevia.Utils.Extensions;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;

namespace Valnevia.Space.Storage.DAL;

public class Dal : IDal, IDalObjects, IDalLinks, IDalMeterings, IDalProperties, IDisposable, IEqualityComparer<List<int>>, IEqualityComparer<ChannelInfoBase>
{
	/// <summary>
	/// Names of the stored procedures called through CrudWrapper.CallProc, or through a raw command
	/// for UpdateProperties; each takes its id list or rows as a table-valued parameter.
	/// </summary>
	private const string SelectPropertiesByOwnerIdsProcName = "dbo.[SelectPropertiesByOwnerIds]";
	private const string SelectPropertiesByIdsProcName = "dbo.[SelectPropertiesByIds]";
	private const string SelectPropertiesHistoryByIdsProcName = "[dbo].[SelectPropertiesHistoryByIds]";
	private const string UpdatePropertiesProcName = "dbo.[UpdateProperties]";
	private const string UpdateBlobPropertiesProcName = "dbo.[UpdateBlobProperties]";
	private const string SelectLinksByFromIdsProcName = "[dbo].[SelectLinksByFromIds]";
	private const string SelectLinksByFromIdsAndRelationsProcName = "[dbo].[SelectLinksByFromIdsAndRelations]";
	private const string SelectLinksByToIdsProcName = "[dbo].[SelectLinksByToIds]";
	private const string SelectLinksByToIdsAndRelationsProcName = "[dbo].[SelectLinksByToIdsAndRelations]";
	private const string SelectLinksHistoryByIdsProcName = "dbo.[SelectLinksHistoryByIds]";
	private const string SelectObjectsByIdsProcName = "dbo.[SelectObjectsByIds]";
	private const string SelectBlobsByIdsProcName = "dbo.[SelectBlobsByIds]";
	private const string PutMeteringsProcName = "dbo.[PutMeterings]";

	/// <summary>
	/// Batch size for AddItemsByParts: inputs longer than this are sent to InsertMany in slices of
	/// at most this many rows.
	/// </summary>
	private const int _maxCountObjectInInsert = 1000;
	/// <summary>
	/// Number of values per IN list in each chunk GetWhere produces. GetPropertyUpdates also uses
	/// it as the byte limit for a binary property value.
	/// </summary>
	private const int _maxRestrictionsInSelect = 8000;

	/// <summary>
	/// Shared empty result returned by the Add methods when they get no input.
	/// </summary>
	private static readonly int[] _noIds = new int[0];

	/// <summary>
	/// Key comparer used by AddOrUpdateMeterings to drop duplicate meterings before they reach
	/// PutMeterings.
	/// </summary>
	private static readonly TblMeteringsKeyComparer _meteringsComparer = new();

	/// <summary>
	/// One Stopwatch per thread. Each timed section calls Restart, so the value reported holds only
	/// the most recent timed section on the calling thread, not a running total.
	/// </summary>
	private readonly ThreadLocal<Stopwatch> _inProcessingTime;
	private readonly SqlQueryHelper _sqlQueryHelper;
	private readonly ILogger _log;

	/// <summary>
	/// The ThreadLocal factory creates a separate Stopwatch the first time each thread reads
	/// _inProcessingTime.Value.
	/// </summary>
	public Dal(ICrudWrapper crudWrapper, SqlQueryHelper sqlQueryHelper, ILogger logger)
    {
        CrudWrapper = crudWrapper;
		_sqlQueryHelper = sqlQueryHelper;
        _log = logger;
		_inProcessingTime = new ThreadLocal<Stopwatch>(() => new Stopwatch());
    }

	/// <summary>
	/// Adds this thread's last locally measured section to the processing time the wrapper reports
	/// for the same thread.
	/// </summary>
	public TimeSpan ThreadLocalInProcessingTime => _inProcessingTime.Value.Elapsed + CrudWrapper.ThreadLocalInProcessingTime;

	public TimeSpan ThreadLocalInSqlTime => CrudWrapper.ThreadLocalInSqlTime;

	public EProvider Provider => EProvider.Sql;

	private ICrudWrapper CrudWrapper { get; }

	//сообщить об окончании сеанса работы с БД (после Dal.CloseSession соединение закрывается, работать без переподключения невозможно)
	public void CloseSession()
	{
		CrudWrapper.CloseSession();
	}

	public void BeginTransaction()
	{
		CrudWrapper.BeginTransaction();
	}

	public void CommitTransaction()
	{
		CrudWrapper.CommitTransaction();
	}

	public void RollbackTransaction()
	{
		CrudWrapper.RollbackTransaction();
	}

	public void ReloadTypes()
	{
	}

	//удалить информацию об объектах из БД
	public void ClearObjects()
	{
		CrudWrapper.Delete<TblObjects>();
	}

	/// <summary>
	/// FirstOrDefault with the null-conditional makes the result 0 when the query yields no row.
	/// </summary>
	public long GetObjectsCount()
	{
		string loadQuery = "select COUNT(*) as RowsCount from [dbo].[OBJECTS]";
		return CrudWrapper.Get<TblRowsCount>(loadQuery).FirstOrDefault()?.RowsCount ?? 0;
	}

	//удалить информацию о BLOB-объектах из БД
	public void ClearBlobs()
	{
		CrudWrapper.Delete<TblBlobs>();
	}


	//получить информацию об корневых объектах БД
	public IEnumerable<TblObjects> GetRoots()
	{
		// Roots are objects whose ident never appears as IDOBJECT_TO of a link. Links whose type
		// is -1 are ignored here, so an object reached only through such links still counts as a
		// root. GetIn on the one-element array produces "(-1)".
		var t = GetTableAttribute<TblObjects>();
		var t2 = GetTableAttribute<TblLinkObjects>();
		var where = "where " + t.IdentColumn + " not in (select IDOBJECT_TO from " + t2.TableName +
			" where IDTYPE_OBJECT_LINK not in " + GetIn(new[] { -1 }) + ") ";
		return CrudWrapper.Select<TblObjects>(where);
	}

	/// <summary>
	/// Получить связи объекта
	/// </summary>
	public IEnumerable<TblLinkObjects> GetLinks(int objectId, bool bFromObject)
	{
		// Builds a filter on a single column, chosen by the direction flag: the object is either
		// the link source or the link target.
		string where = "where " + (bFromObject ? "IDOBJECT_FROM" : "IDOBJECT_TO") + "=" + objectId;
		return CrudWrapper.Select<TblLinkObjects>(where);
	}

	/// <inheritdoc/>
	public IEnumerable<TblLinkObjects> GetLinksMany(IEnumerable<int> objectIds, IEnumerable<int> relations, bool bFromObject)
	{
		// A null argument is reported as ArgumentOutOfRangeException, not ArgumentNullException.
		if (objectIds == null)
		{
			throw new ArgumentOutOfRangeException(nameof(objectIds));
		}

		var objectIdsTable = DalUtils.ToIdsTable(objectIds);
		if (!objectIdsTable.Any())
		{
			_log.LogWarning("Вызов Dal.GetLinksMany с пустым списком objectIds");
			return Array.Empty<TblLinkObjects>();
		}
			

		// An empty relations table selects the procedures without a relation filter, so every link
		// of the given objects in that direction is returned.
		var relationsTable = DalUtils.ToIdsTable(relations);
		if (!relationsTable.Any())
		{
			IEnumerable<TblLinkObjects> selected = bFromObject
				? CrudWrapper.CallProc<TblLinkObjects>(SelectLinksByFromIdsProcName, new { ids = objectIdsTable })
				: CrudWrapper.CallProc<TblLinkObjects>(SelectLinksByToIdsProcName, new { ids = objectIdsTable });
			return selected;
		}

		// With relations present, both tables are passed, and the procedure chosen by the
		// direction flag filters on both.
		IEnumerable<TblLinkObjects> finded = bFromObject
			? CrudWrapper.CallProc<TblLinkObjects>(SelectLinksByFromIdsAndRelationsProcName, new { objectIdsTable, relationsTable })
			: CrudWrapper.CallProc<TblLinkObjects>(SelectLinksByToIdsAndRelationsProcName, new { objectIdsTable, relationsTable });
		return finded;
	}

	/// <inheritdoc/>
	public IEnumerable<TblLinkObjects> GetLinksMany(IEnumerable<(int fromObjectId, int toObjectId)> objectsFromAndToIds)
	{
		if (objectsFromAndToIds == null)
		{
			throw new ArgumentOutOfRangeException(nameof(objectsFromAndToIds));
		}

		if (!objectsFromAndToIds.Any())
		{
			_log.LogWarning($"Вызов {nameof(Dal)}.{nameof(GetLinksMany)} с пустым списком {nameof(objectsFromAndToIds)}");
			return Array.Empty<TblLinkObjects>();
		}

		// Each pair becomes an AND term and the terms are joined with OR; SQL binds AND tighter
		// than OR, so no parentheses are needed. Example: (1,2),(3,4) gives " WHERE IDOBJECT_FROM
		// = 1 AND IDOBJECT_TO = 2 OR IDOBJECT_FROM = 3 AND IDOBJECT_TO = 4".
		string where = " WHERE " + string.Join(" OR ", objectsFromAndToIds.Select(o => 
				$"IDOBJECT_FROM = {o.fromObjectId} AND IDOBJECT_TO = {o.toObjectId}"));

		return CrudWrapper.Select<TblLinkObjects>(where);
	}


	/// <summary>
	/// Получить связь по ИД связи
	/// </summary>
	public TblLinkObjects GetLinkByIdLink(int linkId)
	{
		var t = GetTableAttribute<TblLinkObjects>();
		string where = "where " + t.IdentColumn + "=" + linkId;
		return CrudWrapper.Select<TblLinkObjects>(where).FirstOrDefault();
	}

	/// <summary>
	/// Получить связи по списку ИД
	/// </summary>
	public IEnumerable<TblLinkObjects> GetLinksByLinkIds(IEnumerable<int> linkIds)
	{
		// Enumerable.Any throws ArgumentNullException on a null list; an empty list only logs and
		// returns nothing, before GetIn could throw.
		if (!linkIds.Any())
		{
			_log.LogWarning("Вызов Dal.GetLinksByLinkIds с пустым списком linkIds");
			return Array.Empty<TblLinkObjects>();
		}

		var t = GetTableAttribute<TblLinkObjects>();
		var where = "where " + t.IdentColumn + " in " + GetIn(linkIds);
		return CrudWrapper.Select<TblLinkObjects>(where);
	}

	// <inheritdoc/>
	public IEnumerable<TblLinkObjects> GetAllLinks()
	{
		// The third argument is the ORDER BY column, so links come back sorted by source object.
		return CrudWrapper.Select<TblLinkObjects>("", null, "IDOBJECT_FROM");
	}

	// <inheritdoc/>
	public IEnumerable<TblLinkObjectsTime> GetAllLinksHistory()
	{
		// History is grouped by link, with the newest installation first within each link.
		return CrudWrapper.Select<TblLinkObjectsTime>("", null, "IDLINK_OBJECTS, TIME_INSTALL DESC");
	}

	//удалить информацию о линках из БД
	public void ClearLinks()
	{
		CrudWrapper.Delete<TblLinkObjects>();
	}

	/// <summary>
	/// Получить связи между объектами
	/// </summary>
	public IEnumerable<TblLinkObjects> GetLinks(int fromId, int toId)
	{
		string where = string.Format("where {0}={1} and {2}={3}", 
			"IDOBJECT_FROM", fromId, "IDOBJECT_TO", toId);
		return CrudWrapper.Select<TblLinkObjects>(where);
	}

	public Dictionary<int, TblLinkObjectsTime[]> GetLinksHistory(IEnumerable<int> ids)
    {
		var table = DalUtils.ToIdsTable(ids);
		if (!table.Any())
		{
			_log.LogWarning("Вызов Dal.GetLinksHistory с пустым списком ids");
			return new Dictionary<int, TblLinkObjectsTime[]>();
		}

		// Rows are grouped by link id. Ids with no history rows are absent from the dictionary
		// rather than mapped to empty arrays.
		return CrudWrapper
			.CallProc<TblLinkObjectsTime>(SelectLinksHistoryByIdsProcName, new { ids = table })
			.GroupBy(lh => lh.IdLinkObjects)
			.ToDictionary(g => g.Key, g => g.ToArray());
    }

	/// <inheritdoc/>
	public void AddLinkObjectsTime(TblLinkObjectsTime linkObjectsTime)
	{
		CrudWrapper.Insert(linkObjectsTime);
	}

	/// <inheritdoc/>
	public void AddLinkObjectsTime(IEnumerable<TblLinkObjectsTime> linkObjectsTime)
	{
		TblLinkObjectsTime[] items = linkObjectsTime.ToArray();
		if (items.Length == 0)
		{
			_log.LogWarning("Вызов Dal.AddLinkObjectsTime с пустым списком linkObjectsTime");
			return;
		}

		// false tells InsertMany that the ident column is not generated, so the values carried by
		// the items are inserted as they are.
		AddItemsByParts(items, false);
	}

	public void UninstallLink(int idLink, DateTime timeUninstall)
	{
		var t = this.GetTableAttribute<TblLinkObjectsTime>();
		var updates = new Dictionary<string, object>
		{
			{ nameof(TblLinkObjectsTime.TimeUninstall), timeUninstall }
		};
		// Only the still-open history row (TIME_UNINSTALL is null) is closed, so intervals that
		// were already closed keep their uninstall time.
		string where = t.IdentColumn + " = " + idLink + " and TIME_UNINSTALL is null";
		CrudWrapper.Update<TblLinkObjectsTime>(updates, where);
	}

	public void UninstallLinks(List<int> linksIds, DateTime uninstallTime)
	{
		if (linksIds.Count == 0)
		{
			_log.LogWarning("Вызов Dal.UninstallLinks с пустым списком linksIds");
			return;
		}

		var t = this.GetTableAttribute<TblLinkObjectsTime>();
		var updates = new Dictionary<string, object>()
		{
			{ nameof(TblLinkObjectsTime.TimeUninstall), uninstallTime }
		};
		// Same rule as UninstallLink, applied to many links through one IN list. Calling it again
		// leaves already-closed rows unchanged.
		string where = t.IdentColumn + " in " + GetIn(linksIds) + " and TIME_UNINSTALL is null";
		CrudWrapper.Update<TblLinkObjectsTime>(updates, where);
	}

	/// <summary>
	/// Удалить связи навсегда, удаляет связи из таблиц LINK_OBJECTS и LINK_OBJECTS_TIME
	/// </summary>
	public void RemoveLinksForever(IEnumerable<int> linksIds)
	{
		if (linksIds?.Any() != true)
		{
			_log.LogWarning("Вызов Dal.RemoveLinksForever с пустым списком linksIds");
			return;
		}

		var tt = this.GetTableAttribute<TblLinkObjectsTime>();
		// Materialised once, so both DELETE statements see the same ids even when the caller
		// passed a lazy sequence.
		var ids = linksIds as IList<int> ?? linksIds.ToList();
		// History rows in LINK_OBJECTS_TIME are removed first, then the link rows themselves.
		CrudWrapper.Delete<TblLinkObjectsTime>(tt.IdentColumn + " in " + GetIn(ids));
		var t = this.GetTableAttribute<TblLinkObjects>();
		CrudWrapper.Delete<TblLinkObjects>(t.IdentColumn + " in " + GetIn(ids));
	}

	public int RemoveLinkTimes(params LinkObjectTimeArgs[] times)
	{
		if (times == null || times.Length == 0)
		{
			_log.LogWarning("Вызов Dal.RemoveLinkTimes с пустым списком times");
			return 0;
		}

		var ti = this.GetTableAttribute<TblLinkObjectsTime>();
		string timeFiledName = AttributeExtensions.GetColumnAttribute<TblLinkObjectsTime, DateTime>(x => x.TimeInstall).Name;

		// Each term is parenthesised, so joining with a bare "OR" still yields valid SQL, e.g.
		// "(ID = 5 AND TIME_INSTALL = ...)OR(ID = 6 AND ...)". A history row is found by its link
		// id together with its install time.
		string where = string.Join("OR", times.Select(t =>
		{
			string timeInstallStr = SqlQueryHelper.PutValueToStringQuery(t.TimeInstall.GetType(), t.TimeInstall);
			return $"({ti.IdentColumn} = {t.LinkId} AND {timeFiledName} = {timeInstallStr})";
		}));

		return CrudWrapper.DeleteWithRowcount<TblLinkObjectsTime>(where);
	}

	public void UpdateLinkHistory(LinkObjectUpdateArgs linkObjectUpdateArgs)
	{
		// The current install time is part of the row key, so it is required even when only the
		// coefficient changes.
		if (!linkObjectUpdateArgs.TimeInstall.HasValue)
			throw new ArgumentOutOfRangeException(nameof(LinkObjectUpdateArgs.TimeInstall));

		var updates = new Dictionary<string, object>();
		if (linkObjectUpdateArgs.NewCoef != null)
		{
			updates.Add("Coef", linkObjectUpdateArgs.NewCoef);
		}

		if (linkObjectUpdateArgs.NewTimeInstall.HasValue)
		{
			updates.Add("TimeInstall", linkObjectUpdateArgs.NewTimeInstall);
		}

		// A separate flag is used because NewTimeUninstall may itself be null, which means
		// clearing the uninstall time; a null alone could not tell "clear" from "leave as is".
		if (linkObjectUpdateArgs.ChangeTimeUninstall)
		{
			updates.Add("TimeUninstall", linkObjectUpdateArgs.NewTimeUninstall);
		}

		var ti = this.GetTableAttribute<TblLinkObjectsTime>();
		string timeInstallStr = SqlQueryHelper.PutValueToStringQuery(linkObjectUpdateArgs.TimeInstall.GetType(),
			linkObjectUpdateArgs.TimeInstall);

		string where = ti.IdentColumn + " = " + linkObjectUpdateArgs.LinkId +
			" and TIME_INSTALL = " + timeInstallStr;

		CrudWrapper.Update<TblLinkObjectsTime>(updates, where);
    }

	//получить информацию об объекте по его идентификаторам
	public IEnumerable<TblObjects> GetObjects(IEnumerable<int> ids)
	{
		// Unlike the Guid overload, an empty id list returns an empty result here instead of
		// throwing.
		ArgumentNullException.ThrowIfNull(ids, nameof(ids));

		if (!ids.Any())
		{
			_log.LogWarning("Вызов Dal.GetObjects с пустым списком ids");
			return Array.Empty<TblObjects>();
		}

		var table = DalUtils.ToIdsTable(ids);
		return CrudWrapper.CallProc<TblObjects>(SelectObjectsByIdsProcName, new { ids = table });
	}

	//получить информацию об всех объектах в БД
	public IEnumerable<TblObjects> GetAllObjects()
	{
		return CrudWrapper.Select<TblObjects>();
	}

	//получить информацию обо всех объектах в формате идентификатор-глобальный идентификатор по идентификатору в БД
	public IEnumerable<TblObjects> GetObjects(IEnumerable<Guid> globalIds)
	{
		ArgumentNullException.ThrowIfNull(globalIds, nameof(globalIds));
		var ids = globalIds as Guid[] ?? globalIds.ToArray();
		// An empty list logs a warning and then throws ArgumentOutOfRangeException.
		if (ids.Length == 0)
		{
			_log.LogWarning("Вызов Dal.GetObjects с пустым списком globalIds");
			throw new ArgumentOutOfRangeException(nameof(globalIds));
		}

		this.GetTableAttribute<TblObjects>();
		// Guid values are quoted in chunks of up to 8000. Each chunk is a separate SELECT, and the
		// results are concatenated in chunk order.
		List<string> where = GetWhere(ids, nameof(TblObjects.IdGlobal), true);
		var result = new List<TblObjects>();
		foreach (string w in where)
		{
			IEnumerable<TblObjects> r = CrudWrapper.Select<TblObjects>(w);
			result.AddRange(r);
		}
		return result;
	}
	/// <summary>
	/// Получить объекты по такому списку идентификаторов объектов в БД
	/// </summary>
	public IEnumerable<TblObjects> GetObjectsByType(IEnumerable<int> ids)
	{
		ArgumentNullException.ThrowIfNull(ids, nameof(ids));
		if (!ids.Any())
		{
			_log.LogWarning("Вызов Dal.GetObjectsByType с пустым списком ids");
			return Array.Empty<TblObjects>();
		}

		// Despite the parameter name, the ids are matched against IDTYPE_OBJECT, so this returns
		// every object of the given types.
		string where = "where IDTYPE_OBJECT in " + GetIn(ids);
		return CrudWrapper.Select<TblObjects>(where);
	}

	public IEnumerable<TblObjects> GetDeletedObjects(IEnumerable<int> ids)
	{
		ArgumentNullException.ThrowIfNull(ids, nameof(ids));
		if (!ids.Any())
		{
			_log.LogWarning("Вызов Dal.GetDeletedObjects с пустым списком ids");
			return Array.Empty<TblObjects>();
		}

		int[] idsArray = ids.ToArray();
		var t = this.GetTableAttribute<TblObjects>();
		// Chunks are built without the WHERE keyword so that each can be wrapped together with the
		// ISDELETE condition, keeping only soft-deleted rows.
		List<string> where = GetWhere(idsArray, t.IdentColumn, false);
		var result = new List<TblObjects>();
		foreach (string w in where)
		{
			IEnumerable<TblObjects> r = CrudWrapper.Select<TblObjects>("WHERE (" + w + ") AND ISDELETE = 'TRUE'");
			result.AddRange(r);
		}
		return result;
	}

	//получить информацию о свойствах объекта по его идентификатору
	public IEnumerable<TblProperties> GetProperties(int objectId)
	{
		string where = $"where IDOBJECT_PARENT={objectId}";
		// Rows are ordered by property type.
		return CrudWrapper.Select<TblProperties>(where, null, nameof(TblProperties.IdTypeProperty));
	}

	/// <summary>
	/// Explicit interface implementation, reachable only through an IDalProperties reference.
	/// </summary>
	IReadOnlyList<TblProperties> IDalProperties.GetProperties(IEnumerable<int> objectsIds)
	{
		if (!objectsIds.Any())
		{
			_log.LogWarning("Вызов Dal.GetProperties с пустым списком objectsIds");
			return Array.Empty<TblProperties>();
		}

		// The thread's stopwatch times only the building of the id table; the procedure call is
		// measured separately by the wrapper.
		var sw = _inProcessingTime.Value;
		sw.Restart();
		IEnumerable<SqlDataRecord> table = DalUtils.ToIdsTable(objectsIds);
		sw.Stop();
		IEnumerable<TblProperties> props = CrudWrapper.CallProc<TblProperties>(SelectPropertiesByOwnerIdsProcName, new { ids = table });
		// Returns the wrapper's result as is when it is already a read-only list; otherwise copies
		// it into an array.
		return props is IReadOnlyList<TblProperties> arr ? arr : props.ToArray();
	}

	// <inheritdoc/>
	public IEnumerable<TblProperties> GetAllProperties()
	{
		return CrudWrapper.Select<TblProperties>("", null, "IDOBJECT_PARENT, IDTYPE_PROPERTY");
	}

	//по идентификаторам свойств определить идентификаторы объектов-владельцев этих свойств
	IReadOnlyList<int> IDalProperties.GetPropertiesOwners(IEnumerable<int> propertiesIds)
	{
		if (!propertiesIds.Any())
		{
			_log.LogWarning("Вызов Dal.GetPropertiesOwners с пустым списком propertiesIds");
			return Array.Empty<int>();
		}

		// Each chunk becomes its own DISTINCT query. The HashSet also removes owners that repeat
		// across chunks, and the order of the returned array is unspecified.
		List<string> comands = GetWhere(propertiesIds, "IdProperty", true);
		var hss = new HashSet<int>();
		foreach (string cm in comands)
		{
			string query = "SELECT DISTINCT IDOBJECT_PARENT FROM dbo.PROPERTIES " + cm;
			hss.AddRange(CrudWrapper.Get<int>(query));
		}
		return hss.ToArray();
	}

	//получить информацию об истории изменеия свойств объекта по идентификаторам измененых свойств
	public IEnumerable<TblHistoryChangeProperties> GetPropertiesHistory(IEnumerable<int> idsProps)
	{
		if (!idsProps.Any())
		{
			_log.LogWarning("Вызов Dal.GetPropertiesHistory с пустым списком idsProps");
			return Array.Empty<TblHistoryChangeProperties>();
		}

		var table = DalUtils.ToIdsTable(idsProps);
		return CrudWrapper.CallProc<TblHistoryChangeProperties>(SelectPropertiesHistoryByIdsProcName, new { ids = table });
	}

	//получить информацию о свойстве объекта по идентификатору объекта и идентификатору типа свойства
	public TblProperties? GetPropertyByType(int objectId, int propertyType)
	{
		// Returns the first matching row, or null if the type is not present on the object.
		string query = "where IDOBJECT_PARENT=" + objectId.ToString() + " and IDTYPE_PROPERTY=" + propertyType.ToString();
		IEnumerable<TblProperties> properties = CrudWrapper.Select<TblProperties>(query);
		if (properties == null)
			return null;
		return properties.FirstOrDefault();
	}

	/// <summary>
	/// Получить информацию о свойствах по их идентификаторам
	/// </summary>
	/// <param name="propsIds">Идентификаторы свойств</param>
	/// <returns>Список свойств</returns>
	public IEnumerable<TblProperties> GetPropertiesByIds(IEnumerable<int> propsIds)
	{
		if (!propsIds.Any())
		{
			_log.LogWarning("Вызов Dal.GetPropertiesByIds с пустым списком propsIds");
			return Array.Empty<TblProperties>();
		}

		var table = DalUtils.ToIdsTable(propsIds);
		return CrudWrapper.CallProc<TblProperties>(SelectPropertiesByIdsProcName, new { ids = table });
	}

	//добавить информацию об объекте в БД
	public int[] AddObjects(IEnumerable<TblObjects> objectInfos)
	{
		TblObjects[] objects = objectInfos.ToArray();
		if (objects.Length == 0)
		{
			_log.LogWarning("Вызов Dal.AddObjects с пустым списком objectInfos");
			return _noIds;
		}
		
		// IDGLOBAL is requested as extra output so that each generated IDOBJECT can be matched
		// back to its input.
		TblObjectAddResult[] addResults = AddItemsByParts<TblObjects, TblObjectAddResult>(objects,
			nameof(TblObjects.IdGlobal).ToUpper());

		// ToDictionary throws ArgumentException if two results share an IDGLOBAL.
		var addResultsDic = addResults.ToDictionary(r => r.IDGLOBAL);

		// Ids come back in input order. An object with no matching result gets -1, e.g. inputs
		// g1,g2 with only g2 returned give [-1, id2].
		return objects.Select(addArg => addResultsDic.TryGetValue(addArg.IdGlobal, out TblObjectAddResult? r) 
			? r.IDOBJECT : -1).ToArray();
	}

	//добавить информацию о связях объектов в БД
	public int[] AddLinkObjects(IEnumerable<TblLinkObjects> linkObjects)
	{
		if (!linkObjects.Any())
		{
			_log.LogWarning("Вызов Dal.AddLinkObjects с пустым списком linkObjects");
			return _noIds;
		}

		TblLinkObjects[] links = linkObjects.ToArray();
		// All links are checked before anything is inserted, so a self-link aborts the whole call
		// with nothing written.
		foreach (TblLinkObjects l in links)
		{			
			ValidateLink(l);
		}

		TblLinkAddResult[] addResults = AddItemsByParts<TblLinkObjects, TblLinkAddResult>(links,
			"IDOBJECT_FROM",
			"IDOBJECT_TO");

		// Results are indexed by source and then by target; a repeated pair within one source
		// would make the inner ToDictionary throw.
		Dictionary<int, Dictionary<int, TblLinkAddResult>> addResultsDic = addResults
			.GroupBy(l => l.IDOBJECT_FROM)
			.ToDictionary(g => g.Key, g => g.ToDictionary(a => a.IDOBJECT_TO));

		return links.Select(linkArg => addResultsDic
			.TryGetValue(linkArg.IdobjectFrom, out Dictionary<int, TblLinkAddResult>? toDict) 
			&& toDict.TryGetValue(linkArg.IdobjectTo, out TblLinkAddResult? linkResult)
			? linkResult.IDLINK_OBJECTS : -1).ToArray();
	}

	//добавить информацию о свойствах объектов в БД
	public int[] AddProperties(IEnumerable<TblProperties> properties)
	{
		var propertiesArray = properties.ToArray();
		if (propertiesArray.Length == 0)
		{
			_log.LogWarning("Вызов Dal.AddProperties с пустым списком properties");
			return _noIds;
		}
			

		// Properties are inserted in separate groups, one per runtime type of PropertyValue; null
		// values fall into the byte[] group.
		foreach (var group in propertiesArray.GroupBy(p => GetPropertyValueType(p)))
		{
			var groupArray = group.ToArray();
			TblAddPropertyResult[] addResults = AddItemsByParts<TblProperties, TblAddPropertyResult>(groupArray,
				"IDOBJECT_PARENT",
				"IDTYPE_PROPERTY");

			Dictionary<int, Dictionary<int, TblAddPropertyResult>> addResultsDic = addResults
				.GroupBy(r => r.IDOBJECT_PARENT)
				.ToDictionary(g => g.Key, g => g.ToDictionary(a => a.IDTYPE_PROPERTY));

			for (int i = 0; i < groupArray.Length; i++)
			{
				TblProperties p = groupArray[i];
				if (addResultsDic.TryGetValue(p.IdObjectParent, out Dictionary<int, TblAddPropertyResult>? toDict) 
					&& toDict.TryGetValue(p.IdTypeProperty, out TblAddPropertyResult? propResult))
				{
					// The generated id is written back onto the caller's TblProperties instance.
					// Properties with no matching result keep their previous IdProperty.
					p.IdProperty = propResult.IDPROPERTY;
				}
			}
		}
		// Ids are read from propertiesArray, so they follow the input order and not the grouping.
		return propertiesArray.Select(p => p.IdProperty).ToArray();
	}

	public void RemoveProperties(IEnumerable<int> ids)
	{
		if (ids?.Any() != true)
		{
			_log.LogWarning("Вызов Dal.RemoveProperties с пустым списком ids");
			return;
		}

		// History rows are deleted first, then blobs whose ident equals one of the property ids,
		// and finally the property rows themselves.
		CrudWrapper.Delete<TblHistoryChangeProperties>(
			" IDPROPERTY in (" + string.Join(",", ids) + ")");

		var t0 = this.GetTableAttribute<TblBlobs>();
		CrudWrapper.Delete<TblBlobs>($" {t0.IdentColumn} in ({string.Join(",", ids)})");

		var t1 = this.GetTableAttribute<TblProperties>();
		CrudWrapper.Delete<TblProperties>($" {t1.IdentColumn} in ({string.Join(",", ids)})");
	}

	//деактивировать объект по его идентификатору (пометить как удаленный, но не удалять)
	public void DeactivateObject(int id, DateTime timeDeleted)
	{
		// Soft delete: the row stays and gets IsDelete = 1 plus the deletion time.
		var updates = new Dictionary<string, object>
		{
			{ nameof(TblObjects.IsDelete), 1 },
			{ nameof(TblObjects.TimeDelete), timeDeleted }
		};
		UpdateIdentityObject<TblObjects>(updates, id);
	}

	//удалить объект по его идентификатору (удалить навсегда)
	public void RemoveObjectForever(int id)
	{
		var t = this.GetTableAttribute<TblObjects>();
		CrudWrapper.Delete<TblObjects>(" " + t.IdentColumn + " = " + id.ToString());
	}

	public void RemoveObjectsForever(IEnumerable<int> ids)
	{
		if (!ids.Any())
		{
			_log.LogWarning("Вызов Dal.RemoveObjectsForever с пустым списком ids");
			return;
		}

		var t = this.GetTableAttribute<TblObjects>();

		// Chunks are built without the WHERE keyword because Delete takes a bare condition, as in
		// RemoveObjectForever. Each chunk is a separate DELETE with no transaction opened here.
		IEnumerable<string> where = GetWhere(ids, t.IdentColumn, false);
		foreach (string w in where)
		{
			CrudWrapper.Delete<TblObjects>(w);
		}
	}

	/// <summary>
	/// обновить имя объекта
	/// </summary>
	public void UpdateObject(int id, string newName)
	{
		var updates = new Dictionary<string, object> { { nameof(TblObjects.ObjectName), newName } };
		UpdateIdentityObject<TblObjects>(updates, id);
	}

	//обновить значения свойства по идентификоторам владельца и типа
	public void UpdateProperty(int objectId, int idTypeProperty, object value, int quality, DateTime timestamp)
	{
		// Owner ids must be positive and type ids non-negative; type 0 is accepted.
		if (objectId <= 0 || idTypeProperty < 0)
		{
			throw new AssException($"Args isn't correct:ObjectId={objectId} typeId={idTypeProperty} ");
		}

		// Throws before any SQL is sent if a binary value exceeds the size limit.
		Dictionary<string, object> updates = GetPropertyUpdates(value, quality, timestamp);
		string where = $"IDOBJECT_PARENT={objectId} and IDTYPE_PROPERTY={idTypeProperty}";
		CrudWrapper.Update<TblProperties>(updates, where);
	}

	public int UpdateProperties(IEnumerable<TblProperties> properties)
	{
		// Each property becomes a five-column record in the column order the procedure's table
		// type expects. The value goes in as sql_variant after DalUtils.PrepareValueForSqlVariant.
		var propertiesTable = properties.Select(p =>
		{
			var r = new SqlDataRecord(
			  new SqlMetaData("IDOBJECT_PARENT", System.Data.SqlDbType.Int),
			  new SqlMetaData("IDTYPE_PROPERTY", System.Data.SqlDbType.Int),
			  new SqlMetaData("PROPERTY_VALUE", System.Data.SqlDbType.Variant),
			  new SqlMetaData("TIME_STAMP", System.Data.SqlDbType.DateTime2),
			  new SqlMetaData("QUALITY", System.Data.SqlDbType.Int));

			r.SetInt32(0, p.IdObjectParent);
			r.SetInt32(1, p.IdTypeProperty);
			r.SetValue(2, DalUtils.PrepareValueForSqlVariant(p.PropertyValue));
			r.SetDateTime(3, p.TimeStamp);
			r.SetInt32(4, p.Quality);
			return r;
		}).ToArray();

		// Emptiness is checked after projection, so empty input returns 0 without opening a
		// command.
		if (propertiesTable.Length == 0)
		{
			_log.LogWarning("Вызов Dal.UpdateProperties с пустым списком свойств");
			return 0;
		}

		// The command is built by hand rather than through CallProc so that the procedure's scalar
		// result can be read; Convert.ToInt32 turns a null result into 0.
		using var cmd = CrudWrapper.CreateCommand() as SqlCommand;
		cmd.CommandText = UpdatePropertiesProcName;
		cmd.CommandType = System.Data.CommandType.StoredProcedure;
		cmd.Parameters.Add("Properties", System.Data.SqlDbType.Structured).Value = propertiesTable;
		object result = cmd.ExecuteScalar();
		return Convert.ToInt32(result);
	}

	public int UpdateBlobProperties(IReadOnlyList<PropertyBlobUpdate> blobProperties)
	{
		if (blobProperties.Count == 0)
		{
			_log.LogWarning("Вызов Dal.UpdateBlobProperties с пустым списком");
			return 0;
		}
			
		// Failures are logged and rethrown; the method returns 0 when the update succeeded.
		try
		{
			var sw = Stopwatch.StartNew();
			var dataTable = DalUtils.ToBlobPropertyTable(blobProperties);

			CrudWrapper.CallProc<object>(UpdateBlobPropertiesProcName, new { tvp = dataTable });
			sw.Stop();
			// Only calls slower than one second are logged.
			if (sw.ElapsedMilliseconds > 1000)
			{
				_log.LogWarning("На вызов хранимой процедуры {ProcName} для сохранения {Count:N0} свойств ушло {Elapsed:N0} мс", UpdateBlobPropertiesProcName, dataTable.Rows.Count, sw.ElapsedMilliseconds);
			}
			return 0;
		}
		catch (Exception e)
		{
			_log.LogError(e, "Сбой при обновлении блобов");
			throw;
		}
	}

	//обновить историю изменений значений свойства
	public void UpdatePropertyHistory(int propertyId, DateTimeOffset timestamp, object newValue, int newQuality, DateTimeOffset newTimestamp)
	{
		Dictionary<string, object> updates = GetPropertyHistoryUpdates(newValue, newQuality, newTimestamp);
		// The history row is located by property id and the old timestamp converted to UTC; the
		// new timestamp is stored in UTC by GetPropertyHistoryUpdates.
		string where = "IDPROPERTY=" + propertyId + " and TIME_STAMP=" + SqlQueryHelper.PutValueToStringQuery(typeof(DateTime), timestamp.UtcDateTime);
		CrudWrapper.Update<TblHistoryChangeProperties>(updates, where);
	}

	//удалить значения свойства из истории
	public int RemoveFromPropertyHistory(IEnumerable<PropertyHistoryItemId> what)
	{
		if (!what.Any())
		{
			_log.LogWarning("Вызов Dal.RemoveFromPropertyHistory с пустым списком what");
			return 0;
		}

		int rowsRemoved = 0;
		// One DELETE per item, with the row counts added up. No transaction is opened, so earlier
		// deletes stay if a later one fails.
		foreach (var item in what)
		{
			string where = " [IDPROPERTY] = " + item.Id + " and [TIME_STAMP] = " + SqlQueryHelper.PutValueToStringQuery(typeof(DateTime), item.Timestamp.UtcDateTime);
			rowsRemoved += CrudWrapper.DeleteWithRowcount<TblHistoryChangeProperties>(where);
		}
		
		return rowsRemoved;
	}

	//обновить значения BLOB-объекта
	public void UpdateBlob(int idBlob, byte[] value, DateTime timestamp, bool isHist)
	{
		if (idBlob <= 0)
		{
			throw new AssException("idBlob isn't correct:" + idBlob.ToString());
		}

		var t = GetTableAttribute<TblBlobs>();
		// false overwrites the current blob row in place; true inserts a new row through AddBlob,
		// so earlier values remain as history.
		if (!isHist)
		{
			var updates = new Dictionary<string, object>
			{
				{ nameof(TblBlobs.BlobValue), value },
				{ nameof(TblBlobs.TimeStamp), timestamp }
			};

			CrudWrapper.Update<TblBlobs>(updates, $"{t.IdentColumn}={idBlob}");
		}
		else
		{
			AddBlob(idBlob, value, timestamp);
		}
	}

	//сохранить историю BLOB-объектов
	public void AddBlob(int idBlob, byte[] value, DateTime timestamp)
    {
		// Times the insert and records it in this thread's stopwatch, replacing whatever section
		// was measured before.
		var sw = _inProcessingTime.Value;
		sw.Restart();

		var blob = new TblBlobs
		{
			BlobValue = value,
			IdBlob = idBlob,
			TimeStamp = timestamp
		};
		CrudWrapper.Insert(blob);
		sw.Stop();
    }

    public void AddBlobs(IEnumerable<TblBlobs> blobsInfos)
    {
		if (!blobsInfos.Any())
		{
			_log.LogWarning("Вызов Dal.AddBlobs с пустым списком blobsInfos");
			return;
		}

		var sw = _inProcessingTime.Value;
		sw.Restart();
		// false means IdBlob is supplied by the items and not generated by the database.
		AddItemsByParts(blobsInfos.ToArray(), false);
		sw.Stop();
    }

	public TblBlobs? GetBlob(int idBlob)
	{
		// Only the argument check and the attribute lookup are timed; the SELECT runs after the
		// stopwatch stops.
		var sw = _inProcessingTime.Value;
		sw.Restart();
		if (idBlob <= 0)
		{
			throw new AssException("idBlob isn't correct:" + idBlob.ToString());
		}

		var t = GetTableAttribute<TblBlobs>();
		sw.Stop();

		return CrudWrapper.Select<TblBlobs>(string.Format("where {0}={1}", t.IdentColumn, idBlob)).FirstOrDefault();
	}

	//получить значения BLOB-объектов
	public IEnumerable<TblBlobs> GetBlobs(IEnumerable<int> idBlobs)
	{
		if (!idBlobs.Any())
		{
			_log.LogWarning("Вызов Dal.GetBlobs с пустым списком idBlobs");
			return Array.Empty<TblBlobs>();
		}

		var sw = _inProcessingTime.Value;
		sw.Restart();
		// Only the procedure call is timed.
		var result = CrudWrapper.CallProc<TblBlobs>(SelectBlobsByIdsProcName, new { ids = DalUtils.ToIdsTable(idBlobs) });
		sw.Stop();
		return result;
	}


	//добавить информацию об изменении свойства в ИС
	public void AddHistoryProperty(TblHistoryChangeProperties historyChangeProperties)
	{
		CrudWrapper.Insert(historyChangeProperties);
	}

	// выполнить SQL-запрос (INSERT, DELETE, UPDATE)
	public void Exec(string query)
	{
		// Runs the given SQL text unchanged through the wrapper.
		CrudWrapper.Exec(query);
	}

	// <inheritdoc/>
	public void Dispose()
	{
		// Disposing ends the database session, so the instance cannot be used afterwards.
		CloseSession();
	}

	/// <summary>
	/// Order-sensitive element-by-element comparison: [1,2] and [2,1] are not equal. MergeChannels
	/// relies on this after sorting each id list.
	/// </summary>
	public bool Equals(List<int>? x, List<int>? y)
	{
		if (x == y) return true;
		if (x == null || y == null) return false;
		if (x.Count != y.Count) return false;
		int n = x.Count;
		for (int i = 0; i < n; i++)
		{
			if (x[i] != y[i]) return false;
		}
		return true;
	}

	/// <summary>
	/// Hashes only the first element. Equal lists always share it, so the hash is consistent with
	/// Equals, but [7,10] and [7,12] land in the same bucket and are told apart by Equals.
	/// </summary>
	public int GetHashCode(List<int>? obj)
	{
		if (obj == null || obj.Count == 0) return 0;
		return obj[0].GetHashCode();
	}

	public void FillDicTables(Valnevia.Data.Space.ISpaceDictionary dictionary)
    {
    }

	private MyTableAttribute GetTableAttribute<T>()
	{
		return _sqlQueryHelper.GetTableAttribute<T>();
	}

	/// <summary>
	/// Builds "(1, 2, 3)" from [1,2,3]; a null or empty list throws AssException.
	/// </summary>
	private static string GetIn<T>(IEnumerable<T> vals)
	{
		if (vals?.Any() != true)
		{
			throw new AssException("Вызов GetIn<T>(IEnumerable<T> vals) c пустым списком!");
		}

		return "(" + string.Join(", ", vals) + ")";
	}

	private static List<string> GetWhere(IEnumerable<Guid> vals, string comparedParameter, bool addWhereKeyword)
	{
		if (vals?.Any() != true)
		{
			throw new AssException("Вызов GetWhere c пустым списком!");
		}

		var result = new List<string>();
		Guid[] values = vals.ToArray();
		string prefix = (addWhereKeyword ? "WHERE " : "") + comparedParameter + " ";
		// Ceiling division by 8000: 20000 values give 2 full parts plus a remainder of 4000, so 3
		// parts covering 0..7999, 8000..15999 and 16000..19999.
		int partsCount = values.Length / _maxRestrictionsInSelect;
		if (values.Length % _maxRestrictionsInSelect != 0)
		{
			partsCount++;
		}

		for (int part = 0; part < partsCount; part++)
		{
			int start = part * _maxRestrictionsInSelect;
			int count = Math.Min(values.Length - start, _maxRestrictionsInSelect);
			// Each Guid is wrapped in single quotes so it compares as a string literal.
			result.Add(prefix + " IN (" + string.Join(", ", CollectionsExtensions.Range<Guid>(values, start, count).Select(g => "'" + g.ToString() + "'")) + ")");
		}
		return result;
	}

	/// <summary>
	/// Same chunking as the Guid overload, with ids written unquoted and comma-separated.
	/// </summary>
	private static List<string> GetWhere(IEnumerable<int> vals, string comparedParameter, bool addWhereKeyword)
	{
		if (vals?.Any() != true)
		{
			throw new AssException("Вызов GetWhere c пустым списком!");
		}

		var result = new List<string>();
		int[] values = vals.ToArray();
		string prefix = (addWhereKeyword ? "WHERE " : "") + comparedParameter + " ";
		int partsCount = values.Length / _maxRestrictionsInSelect;
		if (values.Length % _maxRestrictionsInSelect != 0)
		{
			partsCount++;
		}

		for (int part = 0; part < partsCount; part++)
		{
			int start = part * _maxRestrictionsInSelect;
			int count = Math.Min(values.Length - start, _maxRestrictionsInSelect);
			result.Add(prefix + " IN (" + string.Join(",", CollectionsExtensions.Range<int>(values, start, count)) + ")");
		}
		return result;
	}

	/// <summary>
	/// Grouping key for AddProperties; a null value counts as byte[].
	/// </summary>
	private static Type GetPropertyValueType(TblProperties p)
	{
		object? value = p.PropertyValue;
		if (value != null)
		{
			return value.GetType();
		}
		return typeof(byte[]);
	}

	/// <summary>
	/// Lazily yields slices of chunksize: 2500 items give slices of 1000, 1000 and 500. Each later
	/// slice is built by stacking another Skip on the source.
	/// </summary>
	private static IEnumerable<IEnumerable<T>> SplitCollection<T>(IEnumerable<T> source, int chunksize)
	{
		while (source.Any())
		{
			yield return source.Take(chunksize);
			source = source.Skip(chunksize);
		}
	}

	/// <summary>
	/// Returns generated ident values in batch order. Inputs of 1000 rows or fewer go to InsertMany
	/// in a single call.
	/// </summary>
	private int[] AddItemsByParts<T>(T[] items, bool isIdentColumnAutogenerate)
	{
		var result = new List<int>(items.Length);
		if (items.Length > _maxCountObjectInInsert)
		{
			foreach (IEnumerable<T> part in SplitCollection(items, _maxCountObjectInInsert))
			{
				result.AddRange(CrudWrapper.InsertMany<T>(part, isIdentColumnAutogenerate));
			}
		}
		else
		{
			result.AddRange(CrudWrapper.InsertMany<T>(items, isIdentColumnAutogenerate));
		}
		return result.ToArray();
	}

	/// <summary>
	/// Like the overload above, but each batch returns TOut rows carrying the extra columns named
	/// in extendedOutput, which callers use to match keys back to inputs.
	/// </summary>
	private TOut[] AddItemsByParts<T, TOut>(T[] items, params string[] extendedOutput)
	{
		var result = new List<TOut>(items.Length);
		if (items.Length > _maxCountObjectInInsert)
		{
			foreach (IEnumerable<T> part in SplitCollection(items, _maxCountObjectInInsert))
			{
				result.AddRange(CrudWrapper.InsertMany<T, TOut>(part, extendedOutput));
			}
		}
		else
		{
			result.AddRange(CrudWrapper.InsertMany<T, TOut>(items, extendedOutput));
		}
		return result.ToArray();
	}

	private static Dictionary<string, object> GetPropertyUpdates(object value, int quality, DateTime timestamp)
	{
		// A byte[] value longer than 8000 bytes is rejected. Values of other types are passed
		// through unchecked.
		if (value != null && value.GetType() == typeof(byte[]) && ((byte[])value).Length > _maxRestrictionsInSelect)
		{
			throw new AssException("Ошибка значения свойства!Размер бинарных данных превышает 8Kb");
		}

		return new Dictionary<string, object>
		{
			{ "PropertyValue", value },
			{ "Quality", quality },
			{ "TimeStamp", timestamp }
		};
	}

	/// <summary>
	/// Updates one row selected by the ident column of T's table attribute.
	/// </summary>
	private void UpdateIdentityObject<T>(Dictionary<string, object> updates, int id)
	{
		var t = this.GetTableAttribute<T>();
		if (t == null)
		{
			throw new AssException("GetTableAttribute failed " + typeof(T));
		}

		CrudWrapper.Update<T>(updates, $"{t.IdentColumn}={id}");
	}

	private static Dictionary<string, object> GetPropertyHistoryUpdates(object newValue, int newQuality, DateTimeOffset newTimestamp)
	{
		return new Dictionary<string, object>
		{
			{ "PropertyValue", newValue },
			{ "Quality", newQuality },
			{ "TimeStamp", newTimestamp.UtcDateTime }
		};
	}

	private static void ValidateLink(TblLinkObjects l)
	{
		// A link from an object to itself is rejected.
		if (l.IdobjectFrom == l.IdobjectTo)
		{
			throw new AssException($"Attemp to create invalid link (from {l.IdobjectFrom}, to {l.IdobjectTo})");
		}
	}

	public IEnumerable<TblMeterings> GetLastOrFirstMeterings(DalMeteringsFilters filters, bool isLast)
	{
		if (filters.Channels == null)
			throw new ArgumentNullException(nameof(filters.Channels));

		if (!filters.Channels.Any())
		{
			_log.LogWarning("Вызов Dal.GetLastOrFirstMeterings с пустым списком каналов");
			return Array.Empty<TblMeterings>();
		}

		var table = DalUtils.ToMeteringsQueryParamsTable(filters.Channels);
		// The same table of channel parameters serves both directions; isLast only chooses between
		// the "last" and "first" procedures.
		return CrudWrapper.CallProc<TblMeterings>(isLast ? "SelectLastMeterings" : "SelectFirstMeterings",
			new { mqp = table, timeBegin = filters.GetTimeBeginAsSqlTime(), timeEnd = filters.GetTimeEndAsSqlTime() });
	}

	//получить информацию об измерениях по заданным условиям (идентификаторы и типы объектов измерений, тип измерения, типы интервала и результатов интерпретации, тип значения, указание качества, временной интервал)
	public IEnumerable<TblMeterings> GetMeterings(DalMeteringsFilters filters)
	{
		if (filters.Channels == null)
			throw new ArgumentNullException(nameof(filters.Channels));

		if (!filters.Channels.Any())
		{
			_log.LogWarning("Вызов Dal.GetMeterings с пустым списком каналов");
			return Array.Empty<TblMeterings>();
		}

		var table = DalUtils.ToMeteringsQueryParamsTable(filters.Channels);
		// Adds a quality mask to the channel table and time bounds the procedure receives.
		return CrudWrapper.CallProc<TblMeterings>("SelectMeterings",
			new { mqp = table, timeBegin = filters.GetTimeBeginAsSqlTime(), timeEnd = filters.GetTimeEndAsSqlTime(), qualityMask = filters.QualityMask });
	}

	//получить дыры в измерениях
	public IEnumerable<TblMeteringHole> GetMeteringHoles(DalMeteringHolesFilters filters)
	{
		ArgumentNullException.ThrowIfNull(filters, nameof(filters));

		if (filters.Channels == null)
			throw new ArgumentNullException(nameof(filters.Channels));

		// The filter object writes its own SQL; it is run through Get as is.
		return CrudWrapper.Get<TblMeteringHole>(filters.ToSql());
	}

	//получить информацию о типах измерений у объектов с перечисленными идентификаторами
	public IEnumerable<TblObjectMeasureType> GetObjectsMeasureTypes(IEnumerable<int> objectsIds)
	{
		const string SQL = "SELECT [IDOBJECT] as ObjectId, [IDTYPE_OBJECT] as TypeId FROM [METERINGS] m WHERE [IDOBJECT] in ";
		// GetIn throws AssException on an empty list, so this method throws there instead of
		// returning an empty result.
		return CrudWrapper.Get<TblObjectMeasureType>(SQL + GetIn(objectsIds) + " GROUP BY [IDOBJECT], [IDTYPE_OBJECT]");
	}

	//добавить или обновить измерения по заданным условия
	public string? AddOrUpdateMeterings(IEnumerable<TblMeterings> mm)
	{
		try
		{
			var sw = Stopwatch.StartNew();
			//находим уникальные измерения, сохраняя порядок следования, с приоритетом последнего измерения
			List<SqlDataRecord> meteringsTable = DalUtils.ToMeteringsTable(mm.Reverse().Distinct(_meteringsComparer).Reverse());
			if (meteringsTable.Count == 0)
			{
				_log.LogWarning("Вызов Dal.AddOrUpdateMeterings с пустым списком измерений");
				return null;
			}
			sw.Stop();
			if (sw.ElapsedMilliseconds > 500)
			{
				_log.LogInformation("На заполнение таблицы для вставки {0:N0} изм. ушло {1:N0} мс", meteringsTable.Count, sw.ElapsedMilliseconds);
			}
			sw.Restart();
			CrudWrapper.CallProc<object>(PutMeteringsProcName, new { meterings = meteringsTable});
			sw.Stop();
			if (sw.ElapsedMilliseconds > 1000)
			{
				_log.LogWarning("На вызов хранимой процедуры PutMeterings для сохранения {0:N0} изм. ушло {1:N0} мс", meteringsTable.Count, sw.ElapsedMilliseconds);
			}
			// Success and empty input both return null. A failure is logged and returned as its
			// message instead of being thrown.
			return null;
		}
		catch (Exception e)
		{
			_log.LogError(e, "Сбой при вставке измерений в БД");
			return e.Message;
		}
	}

	public int RemoveMeterings(IEnumerable<TblMeterings> meterings)
	{
		var rowsRemoved = 0;
		if (!meterings.Any())
		{
			_log.LogWarning("Вызов Dal.RemoveMeterings с пустым списком meterings");
			return 0;
		}

		try
		{
			// All deletes run in one transaction: any failure rolls back the earlier deletes and
			// is rethrown.
			CrudWrapper.BeginTransaction();
			foreach (var m in meterings)
			{
				string where = MeteringWhereQuery(m);
				rowsRemoved += CrudWrapper.DeleteWithRowcount<TblMeterings>(where);
			}
			CrudWrapper.CommitTransaction();
		}
		catch (Exception)
		{
			CrudWrapper.RollbackTransaction();
			throw;
		}
		return rowsRemoved;
	}

	public long RemoveMeterings(DalMeteringsFilters filters, long maxCount)
	{
		long rowsRemoved = 0;
		try
		{
			CrudWrapper.BeginTransaction();
			// One delete with the built filter, removing at most maxCount rows, inside its own
			// transaction.
			rowsRemoved += CrudWrapper.DeleteWithRowLongCount<TblMeterings>(maxCount, MeteringWhereFilterQuery(filters));
			CrudWrapper.CommitTransaction();
		}
		catch (Exception)
		{
			CrudWrapper.RollbackTransaction();
			throw;
		}

		return rowsRemoved;
	}

	/// <summary>
	/// Channel kinds that share an identical sorted list of object ids, so they can be combined
	/// into one filter clause.
	/// </summary>
	private class ChannelsList
	{
		public List<ChannelInfoBase> Channels;

		public List<int> ObjectIds;

		public ChannelsList(List<ChannelInfoBase> channels, List<int> objectIds)
		{
			Channels = channels;
			ObjectIds = objectIds;
		}
	}



	/// <summary>
	/// Hashes Type only, while Equals also compares IntervalType and ValueInterpretation; equal
	/// channels therefore always hash the same.
	/// </summary>
	public int GetHashCode(ChannelInfoBase obj)
	{
		return obj.Type.GetHashCode();
	}

	public bool Equals(ChannelInfoBase? x, ChannelInfoBase? y)
	{
		if (x == y) return true;
		if (y == null) return false;
		return x.Type == y.Type &&
			x.IntervalType == y.IntervalType &&
			x.ValueInterpretation == y.ValueInterpretation;
	}

	//формирует условие селекта
	private string MeteringWhereQuery(TblMeterings m)
	{
		// A metering with non-zero quality deletes only stored rows whose quality is non-zero; a
		// zero-quality metering matches on the key alone.
		string q = m.Quality == 0 ? "" : "and not (QUALITY = 0)";
		return MeteringWhereIdentQuery(m) + q;
	}

	//формирует условие селекта
	private string MeteringWhereIdentQuery(TblMeterings m)
	{
		// The row key is object, type, end time formatted to milliseconds, aggregate and average.
		// Example: 2024-03-01 12:00:00.5 becomes '2024-03-01 12:00:00.500'.
		return $"IDOBJECT = {m.Idobject} and IDTYPE_OBJECT = {m.IdtypeObject} and TIME_END = '{m.TimeEnd.ToString("yyyy-MM-dd HH:mm:ss.fff")}' "
				+ $"and IDOBJECT_AGGREGATE = {m.IdobjectAggregate} and IDOBJECT_AVERAGE = {m.IdobjectAverage}";
	}

	private string MeteringWhereFilterQuery(DalMeteringsFilters filters)
	{
		var totalFilter = new StringBuilder();
		if (filters.Channels != null)
		{
			// Channels are grouped by Type, IntervalType and ValueInterpretation using this
			// class's comparer. Each kind maps to its sorted object ids, with -1 ids dropped, so
			// equal sets give equal lists for MergeChannels.
			var chans = filters.Channels
				.GroupBy(c => (ChannelInfoBase)c, this)
				.ToDictionary(g => g.Key, g => g.Select(i => i.IdObject).Where(i => i != -1).OrderBy(v => v).ToList());

			// Example: type 5 with objects 10 and 7 and type 6 with objects 7 and 10 both map to
			// [7,10] and merge into one group, giving "((IDTYPE_OBJECT = 5) OR (IDTYPE_OBJECT =
			// 6)) AND (IDOBJECT in (7, 10))".
			var chansGroup = MergeChannels(chans);

			var chansFilter = new StringBuilder();
			bool f = true;
			foreach (var c in chansGroup)
			{
				string chanGroup = ToFilterString(c);

				// Groups that produce no text are skipped, so no dangling OR is emitted.
				if (!string.IsNullOrEmpty(chanGroup))
				{
					if (!f)
					{
						chansFilter.Append(" OR ");
					}

					chansFilter.Append("(" + chanGroup + ")");
					f = false;
				}
			}

			var chansFilterStr = chansFilter.ToString();
			if (!string.IsNullOrEmpty(chansFilterStr))
			{
				totalFilter.Append("(" + chansFilterStr + ")");
			}
		}

		if (filters.TimeEnd.HasValue)
		{
			string filter = $"TIME_END <= '{filters.TimeEnd.Value.ToString("yyyy-MM-dd HH:mm:ss.fff")}'";
			if (totalFilter.Length != 0)
			{
				totalFilter.Append(" AND ");
			}

			totalFilter.Append(filter);
		}

		if (filters.TimeBegin.HasValue)
		{
			// The start bound is also applied to TIME_END, so a row is kept when its end time
			// falls within [TimeBegin, TimeEnd].
			string filter = $"TIME_END >= '{filters.TimeBegin.Value.ToString("yyyy-MM-dd HH:mm:ss.fff")}'";
			if (totalFilter.Length != 0)
			{
				totalFilter.Append(" AND ");
			}

			totalFilter.Append(filter);
		}
		return totalFilter.ToString();
	}

	private string ToFilterString(ChannelsList chanGroup)
	{
		var chanFilter = new StringBuilder();
		bool z = true;
		foreach (var ch in chanGroup.Channels)
		{
			string chanFilterStr = ToChannelBaseFilterString(ch);
			// A channel with every field set to -1 yields an empty string and is left out of the
			// OR list.
			if (!string.IsNullOrEmpty(chanFilterStr))
			{
				if (!z)
				{
					chanFilter.Append(" OR ");
				}

				chanFilter.Append("(" + chanFilterStr + ")");
				z = false;
			}
		}

		// Without object ids, only the channel conditions remain; with ids but no channel
		// conditions, only the IDOBJECT list remains.
		if (chanGroup.ObjectIds.Count == 0)
			return chanFilter.ToString();

		var filterString = chanFilter.ToString();
		var idsStr = string.Join(", ", chanGroup.ObjectIds);
		if (idsStr.Length > 0)
		{
			if (filterString.Length > 0)
				filterString = "(" + filterString + ") AND (IDOBJECT in (" + idsStr + "))";
			else
				filterString = "IDOBJECT in (" + idsStr + ")";
		}



		return filterString;
	}

	private List<ChannelsList> MergeChannels(Dictionary<ChannelInfoBase, List<int>> idsByChannels)
	{
		// Keys are the sorted id lists, compared with the order-sensitive List<int> Equals above.
		// Each group turns into one ChannelsList holding the channel kinds that share those ids.
		return idsByChannels.GroupBy(i => i.Value, this)
			.Select(g => new ChannelsList(g.Select(i => i.Key).ToList(), g.Key))
			.ToList();
	}
	
	private string ToChannelBaseFilterString(ChannelInfoBase channel)
	{
		// -1 in any field acts as a wildcard. Example: Type 3, IntervalType -1,
		// ValueInterpretation 2 gives "IDTYPE_OBJECT = 3 AND IDOBJECT_AGGREGATE = 2".
		var filter = new StringBuilder();
		bool first = true;

		if (channel.Type != -1)
		{
			filter.Append("IDTYPE_OBJECT = " + channel.Type.ToString());
			first = false;
		}

		if (channel.IntervalType != -1)
		{
			if (!first) filter.Append(" AND ");
			filter.Append("IDOBJECT_AVERAGE = " + channel.IntervalType.ToString());
			first = false;
		}

		if (channel.ValueInterpretation != -1)
		{
			if (!first) filter.Append(" AND ");
			filter.Append("IDOBJECT_AGGREGATE = " + channel.ValueInterpretation.ToString());
		}


		return filter.ToString();
	}
}
