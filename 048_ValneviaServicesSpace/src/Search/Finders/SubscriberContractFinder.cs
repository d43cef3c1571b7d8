/*
 * Finds login objects whose name contains the request, ignoring case under the current culture,
 * and returns the login objects themselves. A fresh search scans every login object in the space.
 * A refinement keeps only the login objects among the earlier results and applies the same test.
 * The result keeps the input order, and a cancelled token returns the matches found so far.
 */
using Valnevia.Data.Space;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Search.Finders;

/// <summary>
/// Finds SpaceObject, representing abonent info by its name (Номер лицевого счета), with case ignore.
/// </summary>
public class SubscriberContractFinder : ObjectsFinderBase
{
	public SubscriberContractFinder(ISpace space) : base(space)
	{
	}

	/// <summary>
	/// Login is the only type searched, used both to query the space and to filter earlier results.
	/// </summary>
	private static readonly ObjectConsts[] _findTypes = [ObjectConsts.trLogin];

	protected override async Task<IReadOnlyList<SpaceObject>> Search(
		string request,
		System.Text.RegularExpressions.Match matchRequest,
		CancellationToken cancellationToken)
	{
		return await Task.Run(() =>
		{
			var res = new List<SpaceObject>();
			var abonentsInfo = _space.GetObjectsByTypes(_findTypes);
			Find(in res, abonentsInfo, request, cancellationToken);
			return res;
		});
	}

	protected override async Task<IReadOnlyList<SpaceObject>> SearchInPrevFound(
		string request,
		System.Text.RegularExpressions.Match matchRequest,
		IReadOnlyList<SpaceObject> prevFound,
		CancellationToken cancellationToken)
	{
		return await Task.Run(() =>
		{
			var res = new List<SpaceObject>(prevFound.Count);
			// Earlier results of other types are skipped rather than passed through.
			var abonentsInfo = prevFound.Where(o => o.IsType(_findTypes.Cast<int>()));
			Find(in res, abonentsInfo, request, cancellationToken);
			return res;
		});
	}

	private void Find(in List<SpaceObject> res, IEnumerable<SpaceObject> abonentsInfo, string request, CancellationToken cancellationToken)
	{
		foreach (var abonentInfo in abonentsInfo)
		{
			if (cancellationToken.IsCancellationRequested) return;

			// Ignoring case means a request of "ab12" matches a name containing "AB12".
			if (abonentInfo.Name.IndexOf(request, StringComparison.CurrentCultureIgnoreCase) >= 0)
				res.Add(abonentInfo);
		}
	}

	public override string Tag => "Номер_лиц_счета";

	/// <summary>
	/// Any single token without whitespace is accepted; a request containing a space gives an empty
	/// result.
	/// </summary>
	public override string ArgumentRegexp => @"^\S+$";
}
