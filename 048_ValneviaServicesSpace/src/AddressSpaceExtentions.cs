/*
 * Extension methods that give the address-space interfaces simpler call shapes: a single object or
 * link, ObjectConsts enum values, or short tuples. Each one fills in defaults and turns the call
 * into the batch tuple-array form of the underlying API. The defaults are a coefficient of 1,
 * times running from MinValue to MaxValue, and the current time for deactivation. Single-item
 * overloads wrap the item in a one-element batch and return the batch's first result. Root, Unlink
 * and Move are built on top of the AddObject, Link, Delete and Deactivate calls.
 */
using Valnevia.Services.Space.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;
using Valnevia.Utils.Extensions;

namespace Valnevia.Services.Space
{
	public static class AddressSpaceExtentions
	{
		/// <summary>
		/// Wraps the id in a one-element array and uses the batch lookup; returns null when nothing
		/// matches or when the lookup itself returns null.
		/// </summary>
		public static O GetObjectById<O, P, L>(this IReadOnlyAddressSpace<O, P, L> space, Guid id) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			var objects = space.GetObjectsByGlobalIds(new[] { id });
			return objects?.FirstOrDefault();
		}
		public static O AddObject<O, P, L>(this IAddressSpace<O, P, L> space, O where, ObjectConsts what) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// The definition is resolved from the dictionary before the add; a missing definition
			// throws, with the enum's integer value in the message.
			return space.AddObject(where, space.Dictionary.GetDefinition(what) ?? throw new Exception("Не найдено определение объекта " + ((int)what).ToString()));
		}
		public static O AddObject<O, P, L>(this IAddressSpace<O, P, L> space, O where, ObjectConsts what, DateTimeOffset timeFrom) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			var od = space.Dictionary.GetDefinition(what);
			// The object is named with the definition's DefaultInstanceName and placed in a
			// TimeInterval built from timeFrom; First() picks the single object the one-item batch
			// creates.
			return space.AddObjects(where, (new[] { (od, od.DefaultInstanceName, new TimeInterval(timeFrom)) })).First();
		}
		public static O AddObject<O, P, L>(this IAddressSpace<O, P, L> space, O where, ObjectConsts what, string name, DateTimeOffset timeFrom) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			var od = space.Dictionary.GetDefinition(what);
			return space.AddObjects(where, (new[] { (od, name, new TimeInterval(timeFrom)) })).First();
		}
		public static O AddObject<O, P, L>(this IAddressSpace<O, P, L> space, O where, ObjectConsts what, params PropertyArgs[] properties) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			var od = space.Dictionary.GetDefinition(what);
			// Unlike the time-based overloads, this one names the object with the definition's
			// Name rather than its DefaultInstanceName, and passes the caller's property arguments
			// as given.
			return space.AddObjects(where, new[] { (od, od.Name, properties) }).First();
		}
		public static O AddObject<O, P, L>(this IAddressSpace<O, P, L> space, O where, ObjectConsts what, string name, params PropertyArgs[] properties) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			return space.AddObjects(where, new[] { (space.Dictionary.GetDefinition(what), name, properties) }).First();
		}
		public static IReadOnlyList<O> AddObjects<O, P, L>(this IAddressSpace<O, P, L> space, O where, params IObjectDefinition[] what) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			return space.AddObjects(where, what);
		}
		public static IReadOnlyList<O> AddObjects<O, P, L>(this IAddressSpace<O, P, L> space, O where, IEnumerable<ObjectConsts> what) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// Each enum value is resolved through Dictionary.GetDefinition inside Select, so the
			// lookups run lazily as AddObjects enumerates the sequence.
			return space.AddObjects(where, what.Select(t => space.Dictionary.GetDefinition(t)));
		}
		public static IReadOnlyList<O> AddObjects<O, P, L>(this IAddressSpace<O, P, L> space, O where, params ObjectConsts[] what) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			return space.AddObjects(where, what.Select(t => space.Dictionary.GetDefinition(t)));
		}
		public static IReadOnlyList<O> AddObjects<O, P, L>(this IAddressSpace<O, P, L> space, O where, params (IObjectDefinition, string, TimeInterval)[] what) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// Expands each (definition, name, interval) tuple into the full add form: the
			// definition's own Properties become PropertyArgs, the coefficient is 1 and the
			// interval is kept. For example, (def, "A", i) becomes (def, "A", def.Properties as
			// args, 1, i).
			return space.AddObjects(where, what.Select(w => (w.Item1, w.Item2, w.Item1.Properties.Select(p => p.ToPropertyArgs()).ToArray(), 1d, w.Item3)).ToArray());
		}
		public static void Deactivate<O, P, L>(this IAddressSpace<O, P, L> space, params L[] what) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// One timestamp is taken up front, so every link in a batch gets the same uninstall
			// time.
			var uninstallTime = DateTimeOffset.Now;
			// A single link goes through the (link, time) overload below; several links go as one
			// tuple array.
			if (what.Length == 1)
				space.Deactivate(what[0], uninstallTime);
			else
				space.Deactivate(what.Select(w => (w, uninstallTime)).ToArray());
		}
		public static void Deactivate<O, P, L>(this IAddressSpace<O, P, L> space, L what, DateTimeOffset uninstallTime) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			space.Deactivate((what, uninstallTime));
		}
		public static void Deactivate<O, P, L>(this IAddressSpace<O, P, L> space, params O[] what) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// Same pattern for objects: one shared DateTimeOffset.Now for the whole batch, and a
			// single object is sent as a lone tuple.
			var uninstallTime = DateTimeOffset.Now;
			if (what.Length == 1)
				space.Deactivate((what[0], uninstallTime));
			else
				space.Deactivate(what.Select(w => (w, uninstallTime)).ToArray());
		}
		public static void Deactivate<O, P, L>(this IAddressSpace<O, P, L> space, O what, DateTimeOffset uninstallTime) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			space.Deactivate((what, uninstallTime));
		}
		public static void Add<O, P, L>(this IAddressSpace<O, P, L> space, L link, DateTimeOffset from, DateTimeOffset to, double coef) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			space.Add((link, from, to, coef));
		}
		public static void Add<O, P, L>(this IAddressSpace<O, P, L> space, L link, DateTimeOffset from, DateTimeOffset to) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// Keeps the coefficient of the link's first time entry, so the link must already have
			// at least one entry in Times.
			space.Add((link, from, to, link.Times[0].Coef));
		}
		public static void Add<O, P, L>(this IAddressSpace<O, P, L> space, L link, DateTimeOffset from, double coef) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// With no end time given, the new period is open-ended up to DateTimeOffset.MaxValue.
			space.Add((link, from, DateTimeOffset.MaxValue, coef));
		}
		public static void Add<O, P, L>(this IAddressSpace<O, P, L> space, L link, DateTimeOffset from) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			space.Add((link, from, DateTimeOffset.MaxValue, link.Times[0].Coef));
		}
		public static O Root<O, P, L>(this IReadOnlyAddressSpace<O, P, L> space, ObjectConsts rootType)
			where O : class, IReadOnlyObject
			where P : class, IReadOnlyProperty
			where L : class, IReadOnlyLink
		{
			// Returns the first root whose Is(rootType) is true, or null if there is none; nothing
			// is created here.
			return space.Roots.FirstOrDefault(r => r.Is(rootType));
		}
		/// <summary>
		/// Find-or-create form of Root: a new root is made only when none exists and create is
		/// true.
		/// </summary>
		public static O Root<O, P, L>(this IAddressSpace<O, P, L> space, ObjectConsts rootType, bool create) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			var res = space.Roots.FirstOrDefault(r => r.Is(rootType));
			if ((res == null) && create)
			{
				// The root is added with a null parent, and the add throws if rootType has no
				// definition.
				res = space.AddObject(null, rootType);
				// After creating the root, one child is added for each Contains relation with
				// RequiredCount == 1; relations with other counts get no children.
				var relations = res.Definition.Relations.Where(r => (r.Type == Relation.Contains) && (r.RequiredCount == 1)).Select(r => r.Object);
				foreach (var r in relations) space.AddObject(res, r);
			}
			return res;
		}
		public static void Change<O, P, L>(this IAddressSpace<O, P, L> space, params (L, DateTimeOffset, double)[] updates) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// Both time slots are null, so the underlying Change only replaces the coefficient of
			// the period that starts at Item2.
			DateTimeOffset? dummy = null;
			space.Change(updates.Select(u => (u.Item1, u.Item2, (double?)u.Item3, dummy, dummy)).ToArray());
		}
		public static void Change<O, P, L>(this IAddressSpace<O, P, L> space, L link, DateTimeOffset from, double newCoef) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			space.Change((link, from, newCoef));
		}
		public static void Change<O, P, L>(this IAddressSpace<O, P, L> space, params (L, DateTimeOffset, DateTimeOffset, LinkTime)[] updates) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			DateTimeOffset? dummy = null;
			double? noK = null;
			// The LinkTime mode chooses which slot gets the new time. For LinkTime.From it goes
			// into the from slot and the to slot stays null; any other mode puts it into the to
			// slot. The coefficient is null in both cases.
			space.Change(updates.Select(u => (u.Item4 == LinkTime.From) ? (u.Item1, u.Item2, noK, (DateTimeOffset?)u.Item3, dummy) : (u.Item1, u.Item2, noK, dummy, (DateTimeOffset?)u.Item3)).ToArray());

		}
		public static void Change<O, P, L>(this IAddressSpace<O, P, L> space, L link, DateTimeOffset from, DateTimeOffset newTime, LinkTime mode) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			space.Change((link, from, newTime, mode));
		}
		public static void Change<O, P, L>(this IAddressSpace<O, P, L> space, L link, DateTimeOffset from, DateTimeOffset newFrom, DateTimeOffset newTo) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// Both bounds are replaced and the coefficient is passed as null.
			space.Change((link, from, (double?)null, (DateTimeOffset?)newFrom, (DateTimeOffset?)newTo));
		}
		public static void Change<O, P, L>(this IAddressSpace<O, P, L> space, params (L, DateTimeOffset, DateTimeOffset, DateTimeOffset)[] updates) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			space.Change(updates.Select(u => (u.Item1, u.Item2, (double?)null, (DateTimeOffset?)u.Item3, (DateTimeOffset?)u.Item4)).ToArray());
		}
		public static void Delete<O, P, L>(this IAddressSpace<O, P, L> space, L link, DateTimeOffset from) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			space.Delete((link, from));
		}
		public static int Delete<O, P, L>(this IAddressSpace<O, P, L> space, P property, DateTimeOffset timestamp) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// Wraps the property and timestamp in a history item id and returns the count reported
			// by the space's Delete.
			return space.Delete(new PropertyHistoryItemId<P>(property, timestamp));
		}
		public static L Link<O, P, L>(this IAddressSpace<O, P, L> space, O from, O to) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// The default link has coefficient 1 and is valid from MinValue to MaxValue; First()
			// returns the single link created.
			return space.Link((from, to, 1, DateTimeOffset.MinValue, DateTimeOffset.MaxValue)).First();
		}
		public static L Link<O, P, L>(this IAddressSpace<O, P, L> space, O from, O to, DateTimeOffset fromTime) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			return space.Link((from, to, 1, fromTime, DateTimeOffset.MaxValue)).First();
		}
		public static IReadOnlyList<L> Link<O, P, L>(this IAddressSpace<O, P, L> space, params (O, O)[] updates) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// The batch overloads below differ only in which tuple fields they fill in. Missing
			// coefficients become 1, missing starts become MinValue and missing ends become
			// MaxValue.
			return space.Link(updates.Select(u => (u.Item1, u.Item2, 1d, DateTimeOffset.MinValue, DateTimeOffset.MaxValue)).ToArray());
		}
		public static IReadOnlyList<L> Link<O, P, L>(this IAddressSpace<O, P, L> space, params (O, O, double)[] updates) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			return space.Link(updates.Select(u => (u.Item1, u.Item2, u.Item3, DateTimeOffset.MinValue, DateTimeOffset.MaxValue)).ToArray());
		}
		public static IReadOnlyList<L> Link<O, P, L>(this IAddressSpace<O, P, L> space, params (O, O, DateTimeOffset)[] updates) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			return space.Link(updates.Select(u => (u.Item1, u.Item2, 1d, u.Item3, DateTimeOffset.MaxValue)).ToArray());
		}
		public static IReadOnlyList<L> Link<O, P, L>(this IAddressSpace<O, P, L> space, params (O, O, DateTimeOffset, DateTimeOffset)[] updates) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			return space.Link(updates.Select(u => (u.Item1, u.Item2, 1d, u.Item3, u.Item4)).ToArray());
		}
		public static IReadOnlyList<L> Link<O, P, L>(this IAddressSpace<O, P, L> space, params (O, O, double, DateTimeOffset)[] updates) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			return space.Link(updates.Select(u => (u.Item1, u.Item2, u.Item3, u.Item4, DateTimeOffset.MaxValue)).ToArray());
		}
		public static void Unlink<O, P, L>(this IAddressSpace<O, P, L> space, O from, O to, bool deleteLink) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			ILink link = null;
			// Scans the shorter collection to find the link: from's outgoing links or to's
			// incoming links. For example, with 50 outgoing and 3 incoming links, only the 3
			// incoming ones are scanned.
			if (from.AllLinks.Count < to.AllIncomingLinks.Count) link = from.AllLinks.FirstOrDefault(l => l.To == to);
			else link = to.AllIncomingLinks.FirstOrDefault(l => l.From == from);
			// When the two objects are not linked, the call returns without doing anything.
			if (link == null) return;
			// deleteLink chooses between removing the link and deactivating it as of the current
			// time.
			if (deleteLink) space.Delete((L)link);
			else space.Deactivate((L)link);
		}
		public static bool Move<O, P, L>(this IAddressSpace<O, P, L> space, O what, O oldParent, O newParent) where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// The old link is found by matching the child's Id among oldParent's outgoing links;
			// no link means an exception.
			var oldLink = oldParent.AllLinks.FirstOrDefault(l => l.To.Id == what.Id);
			if (oldLink == null) throw new Exception("Не удалось найти старую связь");
			// The new parent link copies the coefficient, From and To of the old link's first time
			// entry only, and it is created before the old link is deleted.
			space.Link((newParent, what, oldLink.Times[0].Coef, oldLink.Times[0].From, oldLink.Times[0].To));
			space.Delete((oldLink as L));
			// Returns true on every normal exit, because failures throw instead.
			return true;
		}
		public static int LoadRecursive<O, P, L>(this IReadOnlyAddressSpace<O, P, L> space, IEnumerable<int> objectIds, LoadMode mode = LoadMode.All, int loadDownDepth = int.MaxValue, int loadUpDepth = 1)
			where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
		{
			// Duplicate ids are removed, and the lookup result is passed through NonDefault. The
			// objects found are then handed to the object-based LoadRecursive with the same mode
			// and depths (by default unlimited downward and one level upward).
			var objs = space.GetObjectsByIds(objectIds.Distinct()).NonDefault().ToArray();
			return space.LoadRecursive(objs, mode, loadDownDepth, loadUpDepth);
		}
	}
}
