/*
 * Runs a bounded search over a space object graph and returns a page of matching objects. Find
 * builds one searcher per call; FindInternal starts from the given ids, or from every root, and
 * ProcessObject walks depth-first over outgoing and/or incoming links until the hop budget runs
 * out. An object matches when it passes the definition filter, any nested incoming or outgoing
 * link constraints, and the optional case-insensitive regex query. The visited set, the hops-left
 * map and the skip counter persist across all start points of one call, so Skip and Take apply to
 * the combined result. Cancellation is polled between objects and links, and the partial result is
 * returned.
 */
using System.Text.RegularExpressions;
using Valnevia.Data.Space;
using Valnevia.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Utils;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Search;

public class ObjectsSearcher {
  private readonly ISpace _space;
  private readonly SearchObjectsArg _searchArgs;
  private readonly CancellationToken _cancellation;
  private readonly Regex _regex;
  /// <summary>
  /// Each IsMatch call is bounded by this timeout and throws RegexMatchTimeoutException if a
  /// pattern runs longer.
  /// </summary>
  private static readonly TimeSpan _regexMatchTimeout = TimeSpan.FromSeconds(1);

  private List<SpaceObject> _result;
  private HashSet<SpaceObject> _visitedObjects;
  /// <summary>
  /// Holds the hop budget an object had when it was last expanded, so a later path arriving with
  /// more hops left can walk further from it.
  /// </summary>
  private Dictionary<SpaceObject, uint> _hopsLeftByObject = new Dictionary<SpaceObject, uint>();
  /// <summary>
  /// Counts matches dropped to honour Pagination.Skip; only first visits are counted here, so one
  /// object never consumes two skip slots.
  /// </summary>
  private uint _skippedCount = 0;

  private ObjectsSearcher(ISpace space, SearchObjectsArg searchArgs, CancellationToken cancellation) {
    _space = space ?? throw new ArgumentNullException(nameof(space));
    _searchArgs = searchArgs ?? throw new ArgumentNullException(nameof(searchArgs));
    _visitedObjects = new HashSet<SpaceObject>();
    // With no expression, _regex stays null and CheckSearchQuery lets every object pass, so only
    // the constraints decide.
    if (!String.IsNullOrEmpty(_searchArgs.SearchQuery.RegExpr))
      _regex = new Regex(_searchArgs.SearchQuery.RegExpr, RegexOptions.IgnoreCase | RegexOptions.Compiled, _regexMatchTimeout);
    _cancellation = cancellation;
  }

  public static List<SpaceObject> Find(ISpace space, SearchObjectsArg searchArgs, CancellationToken cancellation = default) {
    ObjectsSearcher search = new ObjectsSearcher(space, searchArgs, cancellation);
    return search.FindInternal();
  }

  private List<SpaceObject> FindInternal() {
    _result = new List<SpaceObject>();
    Guid[] ids = _searchArgs.StartIds;
    // No start ids means the search begins at every root of the space.
    if (ids.Length == 0)
      ids = _space.Roots.Select(r => r.GlobalId).ToArray();

    foreach (Guid id in ids) {
      if (_cancellation.IsCancellationRequested)
        break;
      SpaceObject start = _space.GetObjectById(id);
      // Ids that resolve to no object are passed over without error.
      if (start != null) {
        ProcessObject(start, _searchArgs.HopArgs.HopCount);
        if (_result.Count >= _searchArgs.Pagination.Take)
          break;
      }
    }

    return _result;
  }

  private void ProcessObject(SpaceObject obj, uint hopCountLeft) {
    if (_cancellation.IsCancellationRequested)
      return;
    // The visited set ensures that each object is counted at most once, even across start
    // points; an object is expanded again only when reached with more hops left. This stops
    // cycles when links are walked in both directions.
    bool revisit = !_visitedObjects.Add(obj);
    // Example: an object first reached with 1 hop left and later with 3 is expanded again; reached
    // later with 1 or 0, it is dropped.
    if (revisit && hopCountLeft <= _hopsLeftByObject[obj])
      return;
    _hopsLeftByObject[obj] = hopCountLeft;
    if (CheckObjectContraintsAndQuery(obj)) {
      if (revisit) {
        // Already counted or kept on the first visit.
      } else if (_searchArgs.Pagination.Skip > _skippedCount) {
        _skippedCount++;
      } else {
        _result.Add(obj);
        if (_result.Count >= _searchArgs.Pagination.Take)
          return;
      }
      // When HopFromFinded is false, a matched object is a leaf: the walk goes on only through
      // objects that do not match.
      if (!_searchArgs.HopArgs.HopFromFinded)
        return;
    }
    if (hopCountLeft == 0)
      return;
    // The budget is spent on entering neighbours, so HopCount 0 examines only the start objects
    // themselves.
    hopCountLeft--;
    ProcessChildren(obj, hopCountLeft);
    ProcessParents(obj, hopCountLeft);
  }

  private bool CheckObjectContraintsAndQuery(SpaceObject obj) {
    if (!CheckObjectContraints(obj, _searchArgs.ObjectsConstraints))
      return false;
    if (!CheckSearchQuery(obj))
      return false;
    return true;
  }

  private void ProcessChildren(SpaceObject obj, uint hopCountLeft) {
    // Down and UpDown follow outgoing links; Up and UpDown follow incoming links in
    // ProcessParents.
    if (_searchArgs.HopArgs.Direction != SearchDirection.Down && _searchArgs.HopArgs.Direction != SearchDirection.UpDown)
      return;
    IReadOnlyList<Link> outcomingLinks = obj.AllLinks;
    int count = outcomingLinks.Count;
    for (int i = 0; i < count; i++) {
      if (_cancellation.IsCancellationRequested)
        break;
      Link link = outcomingLinks[i];
      // The link filter and the far object's definition filter gate traversal itself, so a
      // rejected neighbour is neither matched nor walked through.
      if (CheckLink(link, _searchArgs.HopArgs.LinksFilter)
        && CheckObject(link.To, _searchArgs.HopArgs.ObjectsFilter)) {
        ProcessObject(link.To, hopCountLeft);
        if (_result.Count >= _searchArgs.Pagination.Take)
          break;
      }
    }
  }

  private void ProcessParents(SpaceObject obj, uint hopCountLeft) {
    if (_searchArgs.HopArgs.Direction != SearchDirection.Up && _searchArgs.HopArgs.Direction != SearchDirection.UpDown)
      return;
    IReadOnlyList<Link> incomingLinks = obj.AllIncomingLinks;
    int count = incomingLinks.Count;
    for (int i = 0; i < count; i++) {
      if (_cancellation.IsCancellationRequested)
        break;
      Link link = incomingLinks[i];
      if (CheckLink(link, _searchArgs.HopArgs.LinksFilter)
       && CheckObject(link.From, _searchArgs.HopArgs.ObjectsFilter)) {
        ProcessObject(link.From, hopCountLeft);
        if (_result.Count >= _searchArgs.Pagination.Take)
          break;
      }
    }
  }

  private bool CheckObject(SpaceObject to, ObjectsFilter objectsFilter) {
    return objectsFilter.Check(to.Definition);
  }

  private bool CheckLink(Link link, LinksFilter linksFilter) {
    // Only the link's first time interval is handed to the filter.
    return linksFilter.Check(link.Definitition.Type, link.Times[0].From, link.Times[0].To);
  }

  private bool CheckObjectContraints(SpaceObject obj, ObjectsConstraints constraints) {
    if (!constraints.ObjectsFilter.Check(obj.Definition))
      return false;
    if (constraints.IncomingObjectsContraints != null)
      if (!CheckInOutContraints(obj, constraints.IncomingObjectsContraints, true))
        return false;
    if (constraints.OutcomingObjectsContraints != null)
      if (!CheckInOutContraints(obj, constraints.OutcomingObjectsContraints, false))
        return false;
    return true;
  }

  private bool CheckInOutContraints(SpaceObject obj, LinkedObjectsContraints contraints, bool incoming) {
    // Any filter mode other than Include or Exclude throws NotSupportedException.
    switch (contraints.FilterMode) {
      case FilterMode.Include:
        return CheckLinks(obj, contraints, incoming, true);
      case FilterMode.Exclude:
        return CheckLinks(obj, contraints, incoming, false);
      default: throw new NotSupportedException();
    }
  }

  /// <summary>
  /// checkedResult is returned as soon as one link passes the link filter and its other end meets
  /// the nested constraints, and its negation when none does. Include therefore needs at least one
  /// such neighbour, and Exclude forbids any. Nested constraints recurse through
  /// CheckObjectContraints.
  /// </summary>
  private bool CheckLinks(SpaceObject obj, LinkedObjectsContraints contraints, bool incoming, bool checkedResult) {
    IReadOnlyList<Link> links;
    if (incoming) {
      links = obj.AllIncomingLinks;
    } else {
      links = obj.AllLinks;
    }
    int count = links.Count;
    for (int i = 0; i < count; i++) {
      Link link = links[i];
      if (CheckLink(link, contraints.LinksFilter)) {
        if (incoming) {
          if (CheckObjectContraints(link.From, contraints.ObjectsConstraints))
            return checkedResult;
        } else {
          if (CheckObjectContraints(link.To, contraints.ObjectsConstraints))
            return checkedResult;
        }
      }
    }
    return !checkedResult;
  }

  private bool CheckSearchQuery(SpaceObject obj) {
    // An empty WhereSearch list also lets every object pass; otherwise the places are OR-ed and
    // the first match wins.
    if (_regex == null || _searchArgs.SearchQuery.WhereSearch.Length == 0)
      return true;
    foreach (SearchObjectWhereArg where in _searchArgs.SearchQuery.WhereSearch) {
      switch (where.Type) {
        case SearchObjectWhereEnum.Name:
          if (_regex.IsMatch(obj.Name))
            return true;
          break;
        case SearchObjectWhereEnum.DefinitionName:
          if (_regex.IsMatch(obj.Definition.Name))
            return true;
          break;
        case SearchObjectWhereEnum.NameAndPath:
          if (_regex.IsMatch(obj.FullName(true)))
            return true;
          break;
        case SearchObjectWhereEnum.PropertyValue:
          if (CheckPropertyValue(obj, where.PropertyType))
            return true;
          break;
      }
    }
    return false;
  }

  private bool CheckPropertyValue(SpaceObject obj, PropertyType propertyType) {
    // string.Empty is passed as the fallback value for the property read, so a pattern that
    // matches empty text also accepts objects without a usable value.
    string value = obj.Get<string>(propertyType, string.Empty);
    return _regex.IsMatch(value);
  }
}
