/*
 * Pairs an object's Guid with a read-only list of measure types. The list is stored as passed.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Measures
{
	public class ObjectMeasureTypes
	{
		public ObjectMeasureTypes(Guid objectId, IReadOnlyList<Data.Measures.MeasureType> measures)
		{
			ObjectId = objectId;
			Measures = measures;
		}

		public Guid ObjectId { get; }
		public IReadOnlyList<Data.Measures.MeasureType> Measures { get; }
	}
}
