/*
 * Applies link changes for space objects: creating, deleting, deactivating and editing the time
 * history of links between objects. Every public method first validates its whole batch, then
 * writes it to storage with one call, and only after that mirrors the change on the in-memory link
 * and object instances. A validation failure therefore throws before storage or memory is touched.
 * Deleting links also removes from the cache any target object left with no incoming links. New
 * links are built through the context's CreateLink delegate and registered in the shared writer
 * cache.
 */
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Writers.Objects;
using Valnevia.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using Valnevia.Utils;

namespace Valnevia.Services.Space.Writers.Links;

internal class LinksWriter<O, P, L> where O : SpaceObject where P : Property where L : Link
{
	private readonly WriterContext<O, P, L> _writerContext;
	private ISpaceStorage Storage => _writerContext.Context.Storage;

	public LinksWriter(WriterContext<O, P, L> writerContext)
	{
		_writerContext = writerContext ?? throw new ArgumentNullException(nameof(writerContext));
	}

	public ObjectDeletedResult<O, L> Delete(params L[] what)
	{
		// Duplicates are dropped so each link is removed from storage and killed in the cache
		// once.
		what = what.Distinct().ToArray();
		Storage.RemoveLinksForever(what.Select((L l) => l.Id));
		ObjectDeletedResult<O, L> objectDeletedResult = DeleteFromCache(what);
		// The query is lazy, so each target's incoming-link count is read only while
		// DeleteDeadObjectsFromCache enumerates it, after the links above have been killed in the
		// cache. Targets left with no incoming links are then killed too.
		ObjectDeletedResult<O, L> deadObjectsResult = DeleteDeadObjectsFromCache(from o in what.Select((L l) => l.To).Distinct().Where((SpaceObject o) => o.AllIncomingLinks.Count == 0)
			select (O)o);
		// Objects and links removed as dead targets are listed before those removed directly.
		return new ObjectDeletedResult<O, L>(deadObjectsResult.DeletedObjects.Concat(objectDeletedResult.DeletedObjects), deadObjectsResult.DeletedLinks.Concat(objectDeletedResult.DeletedLinks));
	}

	public void Deactivate(params (L, DateTimeOffset)[] what)
	{
		CheckForDeactivation(what);
		// Storage is written first; the in-memory first interval is then rebuilt with the same
		// start and coefficient and the uninstall time as its end.
		Storage.UninstallLinks(what.Select(((L, DateTimeOffset) w) => new LinkObjectRemoveArgs(((ILink)w.Item1).Id, w.Item2)).ToArray());
		foreach (var (link, uninstallTime) in what)
		{
			link.Times[0] = new TimeIntervalWithK(link.Times[0].From, uninstallTime, link.Times[0].Coef);
		}
	}

	public void Add(params (L, DateTimeOffset, DateTimeOffset, double)[] updates)
	{
		// Rejects any entry whose install time is not before its uninstall time, before anything
		// is stored.
		CheckUpdates(updates);
		// The storage rows take both endpoints and the relation type from the existing link, and
		// only the times and coefficient from the entry.
		Storage.LinkObjects(updates.Select(ToLinkObjectArgs));
		foreach (var (link, from, to, coef) in updates)
		{
			link.AddTime(from, to, coef);
		}
	}

	public void Change(params (L, DateTimeOffset, double?, DateTimeOffset?, DateTimeOffset?)[] updates)
	{
		// Only when both new bounds are supplied must from be before to; a null bound is not
		// checked.
		CheckUpdates(updates);
		Storage.UpdateLinksHistory(updates.Select(ToLinkObjectUpdateArgs));
		foreach (var (link, time, coef, from, to) in updates)
		{
			link.Update(time, coef, from, to);
		}
	}

	public void Delete(params (L, DateTimeOffset)[] times)
	{
		CheckTimes(times);
		// The call is expected to return the number of removed history records; zero aborts with
		// an exception before any in-memory interval is removed.
		if (Storage.RemoveLinkTimes(times.Select(ToLinkObjectTime).ToArray()) == 0)
		{
			throw new Exception("Ни одной записи истории связей не удалено!");
		}
		foreach (var (link, time) in times)
		{
			link.Remove(time);
		}
	}

	public IReadOnlyList<L> Link((O, O, double, DateTimeOffset, DateTimeOffset)[] updates)
	{
		// Rejects a pair whose source already has an outgoing link to the target, at any time.
		CheckLinks(updates);
		// Materialised once so that the same argument objects given to storage are the ones read
		// afterwards in ToLinkInfo, including their OutId.
		LinkObjectFullAddArgs[] linkIdCreateResults = updates.Select(ToLinkObjectArgs).ToArray();
		Storage.LinkObjects(linkIdCreateResults);
		// One single-element array is reused to hand each new link to both endpoints.
		L[] array = new L[1];
		List<L> list = new List<L>(updates.Length);
		for (int i = 0; i < updates.Length; i++)
		{
			var (from, to, coef, timeInstall, timeUninstall) = updates[i];
			var l = CreateLinkInstance(from, to, linkIdCreateResults[i]);
			array[0] = l;
			from.AddLinksInstances(array);
			to.AddIncomingLinksInstances(array);
			list.Add(l);
		}
		return list;
	}

	private void CheckLinks((O from, O to, double coef, DateTimeOffset timeInstall, DateTimeOffset timeUninstall)[] updates)
	{
		foreach (var (from, to, coef, timeInstall, timeUninstall) in updates)
		{
			Link val = from.AllLinks.FirstOrDefault((Link l) => l.To == to);
			if (val != null)
			{
				throw new ObjectLinkInstanceException(string.Format(Valnevia.Services.Space.Properties.Resources.ObjectAlreadyLinkedWithThisObject, ((ILink)val).Id, val.From.Name, val.From.Id, val.To.Name, val.To.Id), val);
			}
		}
	}

	private L CreateLinkInstance(O from, O to, LinkObjectFullAddArgs args)
	{
		LinkObjectFullInfo linkObjectFullInfo = ToLinkInfo(args);
		// The new link starts with a one-entry history built from the same info; the cache may
		// return an instance it already holds for this link.
		L link = _writerContext.Context.CreateLink.Invoke(linkObjectFullInfo, from, to, new LinkObjectFullInfo[1] { linkObjectFullInfo });
		return _writerContext.Cache.AddOrGet(link);
	}

	private static LinkObjectFullInfo ToLinkInfo(LinkObjectFullAddArgs args)
	{
		// DateTimeOffset.MaxValue as uninstall time means an open-ended link and is stored as
		// null; any other value is converted to a UTC DateTime.
		return new LinkObjectFullInfo(args.OutId, args.FromId, args.ToId, args.Relation, args.Coef, args.TimeInstall, (args.TimeUninstall == DateTimeOffset.MaxValue) ? null : ((DateTime?)args.TimeUninstall.ToUniversalTime().DateTime));
	}

	private LinkObjectTimeArgs ToLinkObjectTime((L, DateTimeOffset) arg)
	{
		return new LinkObjectTimeArgs(((ILink)arg.Item1).Id, arg.Item2);
	}

	private void CheckTimes(params (L, DateTimeOffset)[] times)
	{
		foreach (var (link, time) in times)
		{
			// A link must keep at least one interval: removing the only interval, identified by
			// its start time, throws.
			if (link.Times.Length == 1 && link.Times[0].From == time)
			{
				throw new ObjectLinkInstanceException(string.Format(Valnevia.Services.Space.Properties.Resources.IsLastLinkTime, ((ILink)link).Id, link.From.Name, link.From.Id, link.To.Name, link.To.Id), link);
			}
		}
	}

	private LinkObjectUpdateArgs ToLinkObjectUpdateArgs((L, DateTimeOffset, double?, DateTimeOffset?, DateTimeOffset?) arg)
	{
		return new LinkObjectUpdateArgs(((ILink)arg.Item1).Id, arg.Item2, arg.Item3, arg.Item4, arg.Item5);
	}

	private void CheckUpdates((L, DateTimeOffset, double?, DateTimeOffset?, DateTimeOffset?)[] updates)
	{
		foreach (var (link, time, coef, from, to) in updates)
		{
			if (from.HasValue && to.HasValue && from >= to)
			{
				throw new ObjectLinkInstanceException(string.Format(Valnevia.Services.Space.Properties.Resources.LinkDeactivationTimeMustBeGreaterThenCreationTime, to, from, ((ILink)link).Id, link.From.Name, link.From.Id, link.To.Name, link.To.Id), link);
			}
		}
	}

	private LinkObjectFullAddArgs ToLinkObjectArgs((O from, O to, double coef, DateTimeOffset timeInstall, DateTimeOffset timeUninstall) item)
	{
		if (item.from == null)
		{
			throw new ArgumentNullException("from");
		}
		if (item.to == null)
		{
			throw new ArgumentNullException("to");
		}
		// The dictionary must define a relation between the two definitions; its type becomes the
		// link's relation, otherwise ObjectDefinitionException is thrown.
		IObjectRelation objectRelation = _writerContext.Context.Dictionary.RelationBetweenObjects(item.from.Definition, item.to.Definition);
		if (objectRelation == null)
		{
			throw new ObjectDefinitionException(string.Format(Valnevia.Services.Space.Properties.Resources.ObjectOfThatTypeCantBeAddedHere, item.to.Definition.Name, item.to.Definition.ID, item.from.Name, ((IReadOnlyObject)item.from).Id, item.from.Definition.Name, item.from.Definition.ID));
		}
		return new LinkObjectFullAddArgs(item.from.Id, item.to.Id, objectRelation.Type, item.coef, item.timeInstall, item.timeUninstall);
	}

	private LinkObjectFullAddArgs ToLinkObjectArgs((L l, DateTimeOffset tr, DateTimeOffset tu, double k) arg)
	{
		return new LinkObjectFullAddArgs(arg.l.From.Id, arg.l.To.Id, arg.l.Definitition.Type, arg.k, arg.tr, arg.tu);
	}

	private void CheckUpdates(params (L link, DateTimeOffset timeInstall, DateTimeOffset timeUninstall, double k)[] updates)
	{
		foreach (var (link, timeInstall, timeUninstall, k) in updates)
		{
			// Equal install and uninstall times are also rejected, as a zero-length interval.
			if (timeInstall >= timeUninstall)
			{
				throw new ObjectLinkInstanceException(string.Format(Valnevia.Services.Space.Properties.Resources.LinkDeactivationTimeMustBeGreaterThenCreationTime, timeUninstall, timeInstall, ((ILink)link).Id, link.From.Name, link.From.Id, link.To.Name, link.To.Id), link);
			}
		}
	}

	private ObjectDeletedResult<O, L> DeleteFromCache(L[] what)
	{
		List<ObjectDeletedResult<O, L>> list = new List<ObjectDeletedResult<O, L>>();
		foreach (L link in what)
		{
			list.Add(ObjectKiller<O, P, L>.KillLinkFromCache(_writerContext, link));
		}
		return new ObjectDeletedResult<O, L>(list.SelectMany((ObjectDeletedResult<O, L> o) => o.DeletedObjects), list.SelectMany((ObjectDeletedResult<O, L> l) => l.DeletedLinks));
	}

	private ObjectDeletedResult<O, L> DeleteDeadObjectsFromCache(IEnumerable<O> zombies)
	{
		List<ObjectDeletedResult<O, L>> list = new List<ObjectDeletedResult<O, L>>();
		foreach (O zombie in zombies)
		{
			list.Add(ObjectKiller<O, P, L>.KillFromCache(_writerContext, zombie));
		}
		return new ObjectDeletedResult<O, L>(list.SelectMany((ObjectDeletedResult<O, L> o) => o.DeletedObjects), list.SelectMany((ObjectDeletedResult<O, L> l) => l.DeletedLinks));
	}

	private void CheckForDeactivation(params (L link, DateTimeOffset uninstallTime)[] what)
	{
		foreach (var (link, uninstallTime) in what)
		{
			CheckForDeactivation(link, uninstallTime);
		}
	}

	private void CheckForDeactivation(L link, DateTimeOffset uninstallTime)
	{
		// Only live links can be deactivated, and the uninstall time may equal but not precede the
		// start of the first interval.
		if (!link.IsAlive())
		{
			throw new ObjectLinkInstanceException(string.Format(Valnevia.Services.Space.Properties.Resources.LinkIsDeactivated, ((ILink)link).Id, link.From.Name, link.From.Id, link.To.Name, link.To.Id), link);
		}
		if (link.Times[0].From > uninstallTime)
		{
			throw new ObjectLinkInstanceException(string.Format(Valnevia.Services.Space.Properties.Resources.LinkDeactivationTimeMustBeGreaterThenCreationTime, uninstallTime, link.Times[0].From, ((ILink)link).Id, link.From.Name, link.From.Id, link.To.Name, link.To.Id), link);
		}
	}
}
