/*
 * Treats two metering holes as equal when their begin, end, object id, interval type and the phase
 * of the measure type match. Value interpretation is ignored, as is any part of the measure type
 * that ToPhase drops.
 */
using System.Collections.Generic;
using Valnevia.Data.Measures;

namespace Valnevia.Measures
{
	public class HolesComparer : IEqualityComparer<MeteringHole>
	{
		public bool Equals(MeteringHole x, MeteringHole y)
		{
			if (ReferenceEquals(x, y))
				return true;
			return x.Begin == y.Begin
					&& x.End == y.End
					&& x.Identity.IdObject == y.Identity.IdObject
					&& x.Identity.IntervalType == y.Identity.IntervalType
					&& x.Identity.Type.ToPhase() == y.Identity.Type.ToPhase();
		}

		public int GetHashCode(MeteringHole obj)
		{
			// XORs the same fields Equals compares, with the measure type also reduced by ToPhase,
			// so equal holes always hash alike.
			return obj.Identity.IdObject.GetHashCode()
					^ obj.Begin.GetHashCode()
					^ obj.End.GetHashCode()
					^ obj.Identity.IntervalType.GetHashCode()
					^ obj.Identity.Type.ToPhase().GetHashCode();
		}
	}
}
