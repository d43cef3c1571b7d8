/*
 * Finds phone-number and login objects whose name contains the request, compared case-sensitively
 * under the current culture, and returns the nearest address-unitary ancestor of each. A fresh
 * search takes all such objects from the space. A refinement keeps only the earlier results of
 * those two types. The list is not deduplicated, so two matching subscribers under one station add
 * that station twice.
 */
using Valnevia.Data.Space;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Search.Finders
{
	public class LocationByAbonentsInfoFinder : ObjectsFinderBase
	{
		public LocationByAbonentsInfoFinder(ISpace space) : base(space) { }

		private static readonly ObjectConsts[] _findTypes =
			new[]
			{
				ObjectConsts.trPhoneNumber,
				ObjectConsts.trLogin
			};

		protected override async Task<IReadOnlyList<SpaceObject>> Search(string request, System.Text.RegularExpressions.Match matchRequest, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				var res = new List<SpaceObject>();
				var abonentsInfo = _space.GetObjectsByTypes(_findTypes);
				Find(in res, abonentsInfo, request, cancellationToken);
				return res;
			});
		}

		protected override async Task<IReadOnlyList<SpaceObject>> SearchInPrevFound(string request, System.Text.RegularExpressions.Match matchRequest, IReadOnlyList<SpaceObject> prevFound, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				var res = new List<SpaceObject>(prevFound.Count);
				// Enum values are cast to int for IsType, and objects of any other type in the
				// earlier results are dropped.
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

				if (abonentInfo.Name.IndexOf(request) >= 0)
				{
					// The station is looked up only for matching objects and added as returned.
					var station = abonentInfo.GetParentOfTypeRecursive(ObjectConsts.AddressUnitaryCommunicationEquipment);
					res.Add(station);
				}
			}
		}

		public override string Tag => "Абоненты";
		/// <summary>
		/// Both alternatives accept a single whitespace-free token, so "12345" and "user1" both
		/// pass.
		/// </summary>
		public override string ArgumentRegexp => @"(^\d+$)|(^\S+$)";
	}
}
