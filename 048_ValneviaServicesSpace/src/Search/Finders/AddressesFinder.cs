/*
 * Finds address-unitary equipment whose country, region or city code contains the request, and any
 * object whose name contains it. With no earlier results, Search walks the object tree level by
 * level from the first base station along the BsValuesCommunicationEquipment relation. With
 * earlier results, SearchInPrevFound filters that list instead. Both paths use the same
 * culture-sensitive, case-sensitive match. A cancelled token stops the loop and returns whatever
 * matched so far.
 */
using Valnevia.Data.Space;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Search.Finders;

public class AddressesFinder : ObjectsFinderBase
{
	public AddressesFinder(ISpace space) : base(space) { }

	private const string _tag = "Адреса";
	public override string Tag => _tag;

	/// <summary>
	/// Accepts one token with no whitespace, so "77" passes the base regex check while "77 01"
	/// yields an empty result.
	/// </summary>
	private const string _argumentRegexp = @"^\S+$";
	public override string ArgumentRegexp => _argumentRegexp;

	protected override async Task<IReadOnlyList<SpaceObject>> SearchInPrevFound(string request, Match matchRequest, IReadOnlyList<SpaceObject> prevFound, CancellationToken cancellationToken)
	{
		return await Task.Run(() =>
		{
			var res = new List<SpaceObject>(prevFound.Count);

			foreach (var obj in prevFound)
			{
				if (cancellationToken.IsCancellationRequested) break;

				// An object whose code matches is added here once, and the name check below is
				// skipped for it.
				if (obj.IsType(ObjectConsts.AddressUnitaryCommunicationEquipment))
				{
					// A missing code property reads as an empty string, which never contains the
					// non-empty request, so only set codes can match.
					if (obj.Get(PropertyType.value_of_country_code, string.Empty).IndexOf(request) >= 0 ||
						obj.Get(PropertyType.value_of_region_code, string.Empty).IndexOf(request) >= 0 ||
						obj.Get(PropertyType.value_of_city_code, string.Empty).IndexOf(request) >= 0)
					{
						res.Add(obj);
						continue;
					}
				}

				if (obj.Name.IndexOf(request) >= 0)
				{
					res.Add(obj);
					continue;
				}
			}

			return res;
		});
	}

	protected override async Task<IReadOnlyList<SpaceObject>> Search(string request, Match matchRequest, CancellationToken cancellationToken)
	{
		return await Task.Run(() =>
		{
			var res = new List<SpaceObject>();
			// Only the first base station returned is searched; with none, the result is empty.
			var baseStation = _space.GetObjectsByType(ObjectConsts.BaseStation).FirstOrDefault();

			if (baseStation == null) return res;

			//Ищем сразу все СЭ, которые попадают по имя и добавляем в res
			SearchRecurcive(baseStation, request, Relation.BsValuesCommunicationEquipment, res, cancellationToken);
			return res;
		});
	}

	/// <summary>
	/// Ищет рекурсиваным спуском по дереву переданные объекты - объекты добавляются в переданный массив
	/// </summary>
	/// <param name="startObject">Начальный объект</param>
	/// <param name="request">Искомая строка</param>
	/// <param name="res">Сюда будут помещены результаты поиска</param>
	/// <param name="cancellationToken">Токен отмены</param>
	private void SearchRecurcive(SpaceObject startObject, string request, Relation relation, in ICollection<SpaceObject> res, CancellationToken cancellationToken)
	{
		// Each pass of the while loop checks one depth level, then replaces the array with the
		// next level's children.
		SpaceObject[] objects = { startObject };

		while (objects != null && objects.Any())
		{
			foreach (var obj in objects)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					// The break only leaves the foreach, so nulling the array makes the check
					// below end the while loop too.
					objects = null;
					break;
				}

				if (obj.IsType(ObjectConsts.AddressUnitaryCommunicationEquipment))
				{
					if (obj.Get(PropertyType.value_of_country_code, string.Empty).IndexOf(request) >= 0 ||
						obj.Get(PropertyType.value_of_region_code, string.Empty).IndexOf(request) >= 0 ||
						obj.Get(PropertyType.value_of_city_code, string.Empty).IndexOf(request) >= 0)
					{
						res.Add(obj);
						continue;
					}
				}

				if (obj.Name.IndexOf(request) >= 0)
				{
					res.Add(obj);
					continue;
				}
			}

			if (objects == null)
				break;

			// Children of every non-address-unitary object are expanded, matched or not;
			// address-unitary objects are checked but never descended into, e.g. base station →
			// region node → address equipment stops there.
			objects = objects.Where(o => !o.IsType(ObjectConsts.AddressUnitaryCommunicationEquipment))
							 .SelectMany(o => o.Children<SpaceObject>(relation))
							 .ToArray();
		}
	}
}
