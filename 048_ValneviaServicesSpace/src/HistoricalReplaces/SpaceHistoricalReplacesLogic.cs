/*
 * Reads and edits the replacement history of a space object: each time interval of each link that
 * passes a ReplaceSpecification becomes one ReplaceInfo entry. Every public method first
 * materialises that history, then edits intervals through the space. DeleteReplace removes an
 * interval and hands its end to the interval that ended where it began. MakeReplace and
 * MakeReplaceWithCreate start a new interval at a timestamp. That new interval runs up to the
 * start of the next later entry, and the entry alive at that timestamp is cut off there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Logic;
using Valnevia.Space;
using Valnevia.Space.Replaces;
using Valnevia.Utils.Extensions;
using ServiceRes = Valnevia.Services.Space.Properties.Resources;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.HistoricalReplaces;

public class SpaceHistoricalReplacesLogic : ISpaceHistoricalReplacesLogic
{
    public SpaceHistoricalReplacesLogic(ISpace space, ISpaceLogic spaceLogic)
    {
        _space = space;
        _spaceLogic = spaceLogic;
    }

    /// <summary>
    /// Every link and interval edit goes through this space.
    /// </summary>
    private readonly ISpace _space;
    /// <summary>
    /// Used only to create the object in MakeReplaceWithCreate.
    /// </summary>
    private readonly ISpaceLogic _spaceLogic;


    public List<ReplaceInfo> GetReplaces(SpaceObject owner, ReplaceSpecification specification) =>
        GetHistory(owner, specification).ToList();



    public DeleteReplaceResult DeleteReplace(SpaceObject owner,
                                             SpaceObject target,
                                             DateTimeOffset timestamp,
                                             ReplaceSpecification specification)
    {
        var allHistory = GetHistory(owner, specification).ToList();
        // The entry is matched by its start time alone; target appears only in the exception text.
        var historyAliveFor = allHistory.FirstOrDefault(x => x.Interval.From == timestamp);
        if (historyAliveFor == null)
            throw new InvalidOperationException($"Связь не найдена: {owner.StringInfo()} {DirectionToString(specification)} {target.StringInfo()} Дата:{timestamp}");

        // The whole history is passed on so the entry ending where this one starts can be found.
        return DeleteReplaceInternal(historyAliveFor, allHistory);
    }



    public SpaceObject MakeReplaceWithCreate(SpaceObject owner,
                                             ObjectConsts typeToCreateTarget,
                                             DateTimeOffset timestamp,
                                             ReplaceSpecification specification)
    {
        var allHistory = GetHistory(owner, specification).ToList();
        ValidateReplace(allHistory, timestamp, specification, typeToCreateTarget);

        return MakeReplaceWithCreateInternal(owner, typeToCreateTarget, timestamp, allHistory, specification);
    }



    public void MakeReplace(SpaceObject owner,
                            SpaceObject target,
                            DateTimeOffset timestamp,
                            ReplaceSpecification specification)
    {
        var existHistory = GetHistory(owner, specification).ToList();
        ValidateReplace(existHistory, target, timestamp, specification);

        var parent = specification.Direction == LinkDirection.Down ? owner : target;
        var child = specification.Direction == LinkDirection.Down ? target : owner;
        MakeSimpleReplace(parent, child, timestamp, existHistory);
    }


    private DeleteReplaceResult DeleteReplaceInternal(ReplaceInfo toDelete, List<ReplaceInfo> allHistory)
    {
        var dtFrom = toDelete.Interval.From;
        // This finds the entry that ends exactly where the deleted one starts. For entries [1,5)
        // and [5,9), deleting the one starting at 5 picks [1,5).
        var historyBefor = allHistory.FirstOrDefault(l => l.Interval.To.UtcDateTime == dtFrom.UtcDateTime);
        var isDeleted = DeleteHistoryOfLinkOrLink(toDelete);
        if (historyBefor != null)
            _space.Change((historyBefor.Link, historyBefor.Interval.From, null, null, toDelete.Interval.To));

        // The flag is true when the whole link was removed rather than just one interval.
        return new DeleteReplaceResult(toDelete.Link.Id, isDeleted);
    }



    private SpaceObject MakeReplaceWithCreateInternal(SpaceObject parent, ObjectConsts typeToCreate,
                      DateTimeOffset timestamp, List<ReplaceInfo> existHistory, ReplaceSpecification specification)
    {
        // upLimit is the start of the nearest later entry, or DateTimeOffset.MaxValue when none
        // exists. With entries starting at 1 and 7 and a timestamp of 4, the new object gets
        // bounds 4 and 7.
        var underLimit = existHistory.FirstOrDefault(h => h.IsAliveFor(timestamp));
        var upLimit = GetHistoryAfter(timestamp, existHistory)?.Interval.From ?? DateTimeOffset.MaxValue;

        // The object is created with no name, a coefficient of 1, and the timestamp and upLimit as
        // its time bounds.
        var created = _spaceLogic.AddObject2(parent,
                                             _space.Dictionary.GetDefinition(typeToCreate),
                                             null,
                                             1f,
                                             timestamp.UtcDateTime,
                                             upLimit.UtcDateTime);

        // The type can only be checked once the object exists, so a rejected object is deleted
        // before the throw.
        if (!specification.TargetObjectsPredicate(created))
        {
            _space.Delete(created);
            throw new InvalidOperationException(string.Format(ServiceRes.InvalidObjectType, created.Definition.AsObjectConsts()));
        }
        if (underLimit != null)
            _space.Change((underLimit.Link, underLimit.Interval.From, null, null, timestamp));

        return created;
    }


    private void MakeSimpleReplace(SpaceObject parent, SpaceObject child, DateTimeOffset timestamp, List<ReplaceInfo> existHistory)
    {
        // An existing link between the same parent and child gets a new interval instead of a
        // second link.
        var link = existHistory.FirstOrDefault(h => h.Link.From == parent && h.Link.To == child)?.Link;
        var aliveFor = existHistory.FirstOrDefault(h => h.IsAliveFor(timestamp));
        var upLimit = GetHistoryAfter(timestamp, existHistory)?.Interval.From ?? DateTimeOffset.MaxValue;

        if (link == null)
            _space.Link((parent, child, timestamp, upLimit)).FirstOrDefault();
        else
            _space.Add((link, timestamp, upLimit, 1f));

        if (aliveFor == null) return;

        // An alive entry that starts exactly at the timestamp is removed entirely. Otherwise it is
        // cut off at the timestamp.
        if (aliveFor.Interval.From == timestamp)
            DeleteHistoryOfLinkOrLink(aliveFor);
        else
            _space.Change((aliveFor.Link, aliveFor.Interval.From, null, null, timestamp));
    }

    private static string DirectionToString(ReplaceSpecification specification) => specification.Direction == LinkDirection.Down ? "->" : "<-";



    private bool DeleteHistoryOfLinkOrLink(ReplaceInfo historyAliveFor)
    {
        // A link with a single interval is deleted entirely, and the method returns true.
        // Otherwise only the interval keyed by its start is deleted, and it returns false.
        if (historyAliveFor.Link.Times.Length == 1)
        {
            _space.Delete(historyAliveFor.Link);
            return true;
        }

        _space.Delete(historyAliveFor.Link, historyAliveFor.Interval.From);
        return false;
    }

    private static ReplaceInfo GetHistoryAfter(DateTimeOffset timestamp, IEnumerable<ReplaceInfo> existHistory) =>
        existHistory.Where(h => h.Interval.From > timestamp)
            .ElementOfMin(a => a.Interval.From);


    private void ValidateReplace(IEnumerable<ReplaceInfo> existHistory,
                                 DateTimeOffset timestamp,
                                 ReplaceSpecification specification,
                                 ObjectConsts typeToCreate)
    {
    }

    private static void ValidateReplace(IEnumerable<ReplaceInfo> existHistory,
                                        SpaceObject target,
                                        DateTimeOffset timestamp,
                                        ReplaceSpecification specification)
    {
        if (!specification.TargetObjectsPredicate(target))
            throw new InvalidOperationException($"{ServiceRes.InvalidObjectType}: {target.Definition.AsObjectConsts()}");

        // A duplicate means the same target already has an entry starting at this exact timestamp.
        if (ContainsReplace(existHistory, target, timestamp))
            throw new InvalidOperationException(string.Format(ServiceRes.SomeAlreadyExist, ServiceRes.Replace));
    }

    /// <summary>
    /// With Down, the owner's outgoing links are used and the target is each link's To end.
    /// Otherwise incoming links are used and the target is the From end. The query is lazy, so
    /// callers call ToList before making edits.
    /// </summary>
    private static IEnumerable<ReplaceInfo> GetHistory(SpaceObject owner, ReplaceSpecification specification) =>
        specification.Direction == LinkDirection.Down
            ? owner.AllLinks.Where(l => FilterBySpec(l, specification)).SelectMany(l => l.Times.Select(t => new ReplaceInfo(owner, l.To, l, t)))
            : owner.AllIncomingLinks.Where(l => FilterBySpec(l, specification)).SelectMany(l => l.Times.Select(t => new ReplaceInfo(owner, l.From, l, t)));

    private static bool ContainsReplace(IEnumerable<ReplaceInfo> existHistory, SpaceObject child, DateTimeOffset timestamp)
        => existHistory.Any(h => h.Target == child && h.Interval.From == timestamp);

    /// <summary>
    /// The predicate is applied to the far end of the link, chosen by direction.
    /// </summary>
    private static bool FilterBySpec(Link l, ReplaceSpecification specification) => 
        specification.TargetObjectsPredicate(specification.Direction == LinkDirection.Down ? l.To : l.From);
}
