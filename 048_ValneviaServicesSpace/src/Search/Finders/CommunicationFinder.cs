/*
 * Finds agents whose VALUE property contains the request, ignoring case under the current culture.
 * A fresh search scans every VALUE property in the space and keeps those owned by an agent. A
 * refinement maps each earlier object to its device's agent and tests that agent's VALUE. Either
 * way the result holds agents, so it may differ from the objects passed in. A cancelled token
 * returns the partial list.
 */
using Valnevia.Data.Space;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Search.Finders
{
	public class CommunicationFinder : ObjectsFinderBase
	{
		public CommunicationFinder(ISpace space) : base(space) { }

		private const string _tag = "Связь";
		public override string Tag => _tag;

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

					// The object added is the agent, not the earlier object itself.
					if (obj.AgentForDevice().Get(PropertyType.VALUE, string.Empty).IndexOf(request, System.StringComparison.CurrentCultureIgnoreCase) >= 0)
						res.Add(obj.AgentForDevice());
				}

				return res;
			});
		}

		protected override async Task<IReadOnlyList<SpaceObject>> Search(string request, Match matchRequest, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				var addresses = _space.GetPropertiesByType(PropertyType.VALUE);
				var res = new List<SpaceObject>(addresses.Count);

				foreach (var adr in addresses)
				{
					if (cancellationToken.IsCancellationRequested) break;

					// Only properties whose owner is an agent count, and the owner's device agent
					// is what gets returned.
					if ((adr.Value as string).IndexOf(request, System.StringComparison.CurrentCultureIgnoreCase) >= 0
						&& adr.Owner.IsAgent())
						res.Add(adr.Owner.AgentForDevice());
				}

				return res;
			});
		}
	}
}
