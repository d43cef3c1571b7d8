/*
 * Declares metering data access over DbObjects row types: adding or updating, removing and reading
 * TblMeterings rows, plus metering holes and object measure types.
 */
using System.Collections.Generic;
using static Valnevia.Space.Storage.DAL.DbObjects;

namespace Valnevia.Space.Storage.DAL;

public interface IDalMeterings
{
    string AddOrUpdateMeterings(IEnumerable<TblMeterings> enumerable);
    int RemoveMeterings(IEnumerable<TblMeterings> meterings);
    /// <summary>
    /// Removal by filter is capped by maxCount and reports a long, while the overload taking a row
    /// set reports an int.
    /// </summary>
    long RemoveMeterings(DalMeteringsFilters filters, long maxCount);
    IEnumerable<TblMeterings> GetLastOrFirstMeterings(DalMeteringsFilters filters, bool isLast);
    IEnumerable<TblMeterings> GetMeterings(DalMeteringsFilters filters);
    IEnumerable<TblMeteringHole> GetMeteringHoles(DalMeteringHolesFilters filters);
    IEnumerable<TblObjectMeasureType> GetObjectsMeasureTypes(IEnumerable<int> objectsIds);
}
