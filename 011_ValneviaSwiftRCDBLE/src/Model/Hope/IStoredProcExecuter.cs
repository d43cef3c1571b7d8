/*
 * Runs a named stored procedure with parameters asynchronously and returns name-value pairs.
 */
using System.Collections.Generic;

namespace Valnevia.Swift.RCD.BLE.Model.Hope;

public interface IStoredProcExecuter
{
    Task<IReadOnlyList<KeyValuePair<string, object>>> ExecAsync(string spName, CancellationToken token, params StoredParameter[] parameters);
}
