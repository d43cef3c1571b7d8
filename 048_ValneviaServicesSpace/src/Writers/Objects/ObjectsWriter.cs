/*
 * Writes object, property and name changes to storage first and then mirrors them into the cached
 * object graph, so a storage failure leaves the in-memory objects unchanged. Adding objects flows
 * through ToAddObjectArgs, which validates the parent relation, merges property values with
 * definition defaults and fills in a GUID. Next comes one Storage.AddObjects call, and then
 * CreateAndSetupObjects, which builds cached instances, attaches their properties and links each
 * one from its cached parent. Deletion and deactivation are delegated to ObjectKiller and
 * ObjectDeactivator.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Valnevia.Data.Measures;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using Valnevia.Services.Space.Properties;

#nullable disable
namespace Valnevia.Services.Space.Writers.Objects;

internal class ObjectsWriter<O, P, L> where O : SpaceObject where P : Property where L : Link
{
	private static readonly L[] NoLinks = new L[0];

	private readonly WriterContext<O, P, L> _writerContext;

	private readonly P[] EmptyPropertiesList = new P[0];

	private ISpaceStorage Storage => _writerContext.Context.Storage;

	private ISpaceDictionary Dictionary => _writerContext.Context.Dictionary;

	public ObjectsWriter(WriterContext<O, P, L> writerContext)
	{
		_writerContext = writerContext ?? throw new ArgumentNullException("writerContext");
	}

	public void Rename(object source, O @object, string name)
	{
		// Storage is updated before SetName, so if UpdateObjects throws the in-memory name stays
		// as it was.
		Storage.UpdateObjects(new[] { new UpdateObjectArgs(@object.Id, name, @object.Definition.ID) });
		@object.SetName(name);
	}

	public void Rename(object source, params (O Object, string NewName)[] updates)
	{
		// Each storage argument is paired with its object so that one UpdateObjects call covers
		// the whole batch and the names applied afterwards are exactly the ones sent.
		var args = (from u in updates
		            select (Args: new UpdateObjectArgs(u.Object.Id, u.NewName, u.Object.Definition.ID), u.Object)).ToArray();
		Storage.UpdateObjects(from d in args
		                      select d.Args);
		foreach (var data in args)
		{
			data.Object.SetName(data.Args.NewName);
		}
	}

	public IReadOnlyList<O> Add(params AddSpaceObjectsArgs<O>[] what)
	{
		if (what == null)
		{
			throw new ArgumentNullException("what");
		}

		AddObjectArgs[] allArgs = (from w in what
		                           from t in ToAddObjectArgs(w.Where, w.What)
		                           select t).ToArray();
		Storage.AddObjects(allArgs);
		// OutId and OutLinkId on the arguments are read only after AddObjects has run.
		return CreateAndSetupObjects(allArgs);
	}

	public ObjectDeletedResult<O, L> Delete(O[] what)
	{
		return ObjectKiller<O, P, L>.KillThemAll(_writerContext, what);
	}

	public void Deactivate((O, DateTimeOffset)[] what)
	{
		ObjectDeactivator<O, P, L>.Deactivate(_writerContext, what);
	}

	public IReadOnlyList<P> Add(params (O Where, PropertyArgs[] Properties)[] what)
	{
		AddPropertyArgs[] addList = (from w in what
		                             from p in NewProperties(w.Where, w.Properties)
		                             select p).ToArray();
		// If every requested property type already exists on its object, storage is not called and
		// a shared empty array is returned.
		if (addList.Length == 0) {
			return EmptyPropertiesList;
		}

		_writerContext.Context.Storage.AddProperties(addList);
		return CreateAndAssignProperties(addList);
	}

	private IReadOnlyList<P> CreateAndAssignProperties(AddPropertyArgs[] addList)
	{
		var properties = new List<P>(addList.Length);
		var groups = from p in addList
		             group p by p.ParentId;
		
		foreach (var group in groups)
		{
			O owner = _writerContext.Cache.GetObject(group.Key);
			// Properties whose owner is not in the cache are still stored, but no instance is
			// created and they are left out of the returned list.
			if (owner != null)
			{
				var args = group.Select(p => CreateProperty(owner, p)).ToArray();
				owner.AddProperties(args);
				properties.AddRange(args);
			}
		}

		return properties;
	}

	private IEnumerable<AddPropertyArgs> NewProperties(O where, PropertyArgs[] properties)
	{
		return from p in properties
		       where !@where.Properties.Any((Property op) => op.Definition.Type == p.Type)
		       select new AddPropertyArgs(@where.Id, p);
	}

	private AddObjectArgs[] ToAddObjectArgs(O where, AddSpaceObjectArgs[] what)
	{
		if (what == null)
		{
			throw new ArgumentNullException("what");
		}

		// A null parent becomes ParentId -1, and an empty GlobalId is replaced by a freshly
		// created GUID; FillProperties runs before DefineRelation, so null property input is
		// reported before a bad relation.
		return (from item in what
		        let properties = FillProperties(item)
		        let relation = DefineRelation(@where, item)
		        select new AddObjectArgs(@where?.Id ?? (-1), item.What.ID, item.Name, properties, relation, item.K,
		                                 item.Time.From, item.Time.To, item.GlobalId == Guid.Empty
			                                 ? _writerContext.Context.CreateGuid() : item.GlobalId)).ToArray();
	}

	private Relation DefineRelation(O @where, AddSpaceObjectArgs item)
	{
		// A root object keeps the default relation value because it has no parent link.
		var relation = default(Relation);

		// Only a root-type definition may be created without a parent.
		if (where is null)
		{
			if (item.What.Type != ObjectType.Root)
			{
				throw new ObjectDefinitionException(
					string.Format(Resources.ObjectIsNotRootType, item.What.Name, item.What.ID), item.What.ID);
			}
		}
		else
		{
			IObjectRelation relationBetweenObjects = Dictionary.RelationBetweenObjects(where.Definition, item.What);
			if (relationBetweenObjects is null)
			{
				throw new ObjectDefinitionException(
					string.Format(Resources.ObjectOfThatTypeCantBeAddedHere,
					              item.What.Name, item.What.ID,
					              where.Name, where.Id,
					              where.Definition.Name, where.Definition.ID));
			}

			relation = relationBetweenObjects.Type;
		}

		return relation;
	}

	private PropertyArgs[] FillProperties(AddSpaceObjectArgs item)
	{
		if (item.Properties == null)
		{
			throw new ArgumentNullException("Properties");
		}

		if (item.What == null)
		{
			throw new ArgumentNullException("What");
		}

		// One entry per property in the definition: the caller's value when its
		// PropertyDefinitionId matches the type, otherwise the definition's default. For a
		// definition with types 3 and 5 and caller values for 5 and 9, the result is the default
		// for 3 plus the caller's 5, and 9 is dropped.
		return (from p in item.What.Properties
		        select Array.Find(item.Properties, pp => pp.PropertyDefinitionId == (int)p.Type) ?? p.ToPropertyArgs())
		       .ToArray();
	}

	private IReadOnlyList<O> CreateAndSetupObjects(AddObjectArgs[] allArgs)
	{
		var output = new List<O>(allArgs.Length);
		// The list is reused for each parent group and cleared at the start of each group, and it
		// is handed to the parent only after that group's children are built.
		var linksPerParent = new List<L>(allArgs.Length);
		foreach (var sameParent in allArgs.GroupBy(o => o.ParentId))
		{
			linksPerParent.Clear();
			O parent = _writerContext.Cache.GetObject(sameParent.Key);
			foreach (AddObjectArgs arg in sameParent)
			{
				O objectFromInfo = _writerContext.Context.CreateObject(ToObjectInfo(arg));
				// AddOrGet may return an instance already in the cache, and the rest of the setup
				// is applied to whichever instance it returns.
				objectFromInfo = _writerContext.Cache.AddOrGet(objectFromInfo);
				CreateAndAssignProperties(arg, objectFromInfo);
				// A new object starts with an empty outgoing link list.
				objectFromInfo.Assign(NoLinks, true, false);
				// If the parent is not in the cache, the child is still created and returned but
				// has no incoming link instance.
				if (parent != null)
				{
					linksPerParent.Add(CreateAndAssignIncomingLinkInstance(parent, objectFromInfo, arg));
				}

				output.Add(objectFromInfo);
			}

			parent?.AddLinksInstances(linksPerParent);
		}

		return output;
	}

	private L CreateAndAssignIncomingLinkInstance(O from, O to, AddObjectArgs args)
	{
		L link = CreateLinkInstance(from, to, args);
		// The child's incoming list is set to just this parent link.
		to.Assign(new L[1] { link }, false, false);
		return link;
	}

	private L CreateLinkInstance(O from, O to, AddObjectArgs args)
	{
		LinkObjectFullInfo info = ToLinkInfo(from, to, args);
		L link = _writerContext.Context.CreateLink(info, from, to, new LinkObjectFullInfo[1] { info });
		return _writerContext.Cache.AddOrGet(link);
	}

	private LinkObjectFullInfo ToLinkInfo(O from, O to, AddObjectArgs args)
	{
		// The cast throws InvalidCastException if LinkArgs holds any other type.
		LinkObjectInfo info = (LinkObjectInfo)args.LinkArgs;
		
		return new LinkObjectFullInfo(args.OutLinkId, from.Id, to.Id, info.Relation, info.Coef, info.TimeInstall,
		                              info.TimeUninstall);
	}

	private void CreateAndAssignProperties(AddObjectArgs args, O owner)
	{
		var args2 = args.Properties.Select(p => CreateProperty(owner, p)).ToArray();
		owner.Assign(args2);
	}

	private P CreateProperty(O instance, PropertyArgs p)
	{
		P item = _writerContext.Context.CreateProperty(ToObjectProperty(instance.Id, p), instance);
		return _writerContext.Cache.AddOrGet(item);
	}

	private ObjectProperty ToObjectProperty(int ownerId, PropertyArgs p)
	{
		return new ObjectProperty(p.OutId, ownerId, p.PropertyDefinitionId, p.Value, p.Quality, p.Timestamp);
	}

	private ObjectInfo ToObjectInfo(AddObjectArgs args)
	{
		return new ObjectInfo(args.OutId, args.GlobalId, args.DefinitionId, args.Name);
	}
}
