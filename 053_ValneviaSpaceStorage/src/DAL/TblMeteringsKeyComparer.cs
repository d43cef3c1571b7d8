/*
 * Treats two TblMeterings rows as equal when their object id, object type, TimeEnd, aggregate id
 * and average id all match; other fields are ignored.
 */
using static Valnevia.Space.Storage.DAL.DbObjects;
using System.Collections.Generic;

namespace Valnevia.Space.Storage.DAL
{
    internal class TblMeteringsKeyComparer : IEqualityComparer<TblMeterings>
    {
        public bool Equals(TblMeterings x, TblMeterings y)
        {
            return x.Idobject == y.Idobject
                    && x.IdtypeObject == y.IdtypeObject
                    && x.TimeEnd == y.TimeEnd
                    && x.IdobjectAggregate == y.IdobjectAggregate
                    && x.IdobjectAverage == y.IdobjectAverage;

        }
        public int GetHashCode(TblMeterings obj)
        {
            // All five fields compared in Equals are XORed here, so equal keys always hash
            // equally.
            return obj.Idobject.GetHashCode() 
                    ^ obj.IdtypeObject.GetHashCode() 
                    ^ obj.IdobjectAggregate 
                    ^ obj.IdobjectAverage 
                    ^ obj.TimeEnd.GetHashCode();
        }
    }
}
