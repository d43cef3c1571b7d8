using System;

namespace Valnevia.Measures
{
    /// <summary>
    /// Object a measure request applies to, named by its global id (version 4 of <see cref="RequestPoint3"/>).
    /// </summary>
    public readonly record struct TargetPoint(Guid ObjectId, PointAggregation PointAggregation);
}
