/*
 * Deletes space objects from storage and then removes them, their properties and their links from
 * the writer's cache and object graph. KillThemAll issues one storage removal for all victims and
 * then runs KillFromCache on each victim. KillFromCache cascades along outgoing links to targets
 * left with no incoming links. KillLinkFromCache detaches a single link from both of its
 * endpoints. The per-victim results are merged into one ObjectDeletedResult.
 */
using System.Linq;
using System.Collections.Generic;
using Valnevia.Space.Storage;
using Valnevia.Space.Dictionary;
using Valnevia.Services.Space.Properties;
using Valnevia.Utils.Extensions;

namespace Valnevia.Services.Space.Writers.Objects;

internal static class ObjectKiller<O, P, L> where O : SpaceObject where P : Property where L : Link
{
	public static ObjectDeletedResult<O, L> KillThemAll(WriterContext<O, P, L> writerContext, params O[] victims)
	{
		foreach (O victim in victims) {
			// The value is discarded; only the getter's side effect matters, and it runs while the
			// victims still exist in storage.
			_ = victim.AllIncomingLinks;
		}

		writerContext.Context.Storage.RemoveObjectsForever(from v in victims
		                                                   select v.Id);
		List<ObjectDeletedResult<O, L>> deleteResults = new List<ObjectDeletedResult<O, L>>();
		foreach (O victim in victims) {
			deleteResults.Add(KillFromCache(writerContext, victim));
		}

		// The per-victim sets are concatenated, so an object or link reached from two victims can
		// appear twice in the merged result.
		return new ObjectDeletedResult<O, L>(from o in deleteResults
		                                     from o2 in o.DeletedObjects
		                                     select o2, from l in deleteResults
		                                                from l2 in l.DeletedLinks
		                                                select l2);
	}

	internal static ObjectDeletedResult<O, L> KillFromCache(WriterContext<O, P, L> writerContext, O victim)
	{
		HashSet<O> deletedObjectResults = new HashSet<O>();
		HashSet<L> deletedLinkResults = new HashSet<L>();
		writerContext.Cache.Delete(victim);
		RemovePropertiesFromCache(writerContext, victim);
		deletedObjectResults.Add(victim);
		// Links are touched only if already loaded, so unloaded link lists are left alone rather
		// than fetched.
		if (victim.IsIncomingLinksLoaded) {
			deletedLinkResults.AddRange(victim.AllIncomingLinks.Cast<L>());
			foreach (Link incomingLink in victim.AllIncomingLinks) {
				KillLinkFromCache(writerContext, (L)(object)incomingLink);
			}
		}

		if (victim.IsLinksLoaded) {
			foreach (Link link in victim.AllLinks) {
				deletedLinkResults.AddRange(victim.AllLinks.Cast<L>());
				KillLinkFromCache(writerContext, (L)(object)link);
				O anotherSide = link.To as O;
				// Cascade: if A links to B and B's only incoming link came from A, removing that
				// link leaves B with zero incoming links, so B is deleted recursively; if C also
				// links to B, the count stays 1 and B survives.
				if (anotherSide.AllIncomingLinks.Count != 0) {
					continue;
				}

				ObjectDeletedResult<O, L> deleteResult = KillFromCache(writerContext, anotherSide);
				deletedObjectResults.AddRange(deleteResult.DeletedObjects);
				deletedLinkResults.AddRange(deleteResult.DeletedLinks);
			}
		}

		return new ObjectDeletedResult<O, L>(deletedObjectResults, deletedLinkResults);
	}

	internal static ObjectDeletedResult<O, L> KillLinkFromCache(WriterContext<O, P, L> writerContext, L link)
	{
		writerContext.Cache.Delete(link);
		O from = link.From as O;
		// The second argument selects the outgoing list (true) or the incoming list (false),
		// matching how ObjectsWriter assigns NoLinks and a parent link.
		from.Assign(from.AllLinks.Where((Link l) => l != link).ToArray(), true, true);
		O to = link.To as O;
		to.Assign(to.AllIncomingLinks.Where((Link l) => l != link).ToArray(), false, true);
		// Reports only the link; the objects part is null.
		return new ObjectDeletedResult<O, L>(null, new L[1] { link });
	}

	private static void RemovePropertiesFromCache(WriterContext<O, P, L> writerContext, O victim)
	{
		if (!victim.IsPropertiesLoaded) {
			return;
		}

		foreach (P property in victim.Properties)
		{
			writerContext.Cache.Delete(property);
		}
	}
}
