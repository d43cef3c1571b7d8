/*
 * Runs a named SQL Server stored procedure on a new connection built from the supplied
 * connection-string function. It returns the columns of the first result row as name/value pairs,
 * or an empty array when there are no rows. Input parameters are passed by value; output
 * parameters are declared by type, and once the reader is closed their values are written back
 * into the caller's StoredParameter objects. The call and its result are traced through NLog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace Valnevia.Swift.RCD.BLE.Model.Hope;

public class StoredProcExecuter : IStoredProcExecuter
{
    public StoredProcExecuter(Func<string> getConnectionString)
    {
        // The function is invoked on every ExecAsync, so a changed connection string takes effect
        // on the next call.
        _getConnectionString = getConnectionString;
    }

    private readonly Func<string> _getConnectionString;

    private readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public async Task<IReadOnlyList<KeyValuePair<string, object>>> ExecAsync(string spName, CancellationToken token,
        params StoredParameter[] parameters)
    {
        using var connection = new SqlConnection(_getConnectionString.Invoke());
        _logger.Trace("Вызов хранимой процедуры '" + spName + "' с параметрами " + ToString(parameters));
        await connection.OpenAsync(token);
        using var command = new SqlCommand(spName, connection);
        command.CommandType = CommandType.StoredProcedure;
        foreach (var storedParameter in parameters)
        {
            if (storedParameter.IsInput)
            {
                command.Parameters.AddWithValue(storedParameter.Name, storedParameter.Value);
            }
            else
            {
                command.Parameters.Add(storedParameter.Name, storedParameter.Type).Direction =
                    ParameterDirection.Output;
            }
        }

        using var reader = await command.ExecuteReaderAsync();

        // With no rows, the output parameters are still copied before the empty result is
        // returned.
        if (reader.HasRows is false)
        {
            reader.Close();
            CopyOutputParameters(command, parameters);
            return Array.Empty<KeyValuePair<string, object>>();
        }

        // Only the first row is read; any further rows are ignored.
        await reader.ReadAsync();
        var keyValues = new List<KeyValuePair<string, object>>();
        for (var i = 0; i < reader.FieldCount; i++)
        {
            var name = reader.GetName(i);
            var value = reader[i];
            keyValues.Add(new KeyValuePair<string, object>(name, value));
        }

        reader.Close();
        CopyOutputParameters(command, parameters);

        // The lambda overload defers building the message until Trace logging is enabled.
        _logger.Trace(() => $"Результат вызова: {ToString(keyValues)}  Параметры: ({ToString(parameters.Where(x => !x.IsInput))})");

        return keyValues;
    }

    private static void CopyOutputParameters(SqlCommand command, StoredParameter[] parameters)
    {
        // Index i matches command.Parameters because ExecAsync adds exactly one SqlParameter per
        // StoredParameter, in array order.
        for (var i = 0; i < parameters.Length; i++)
        {
            var parameter = parameters[i];
            if (!parameter.IsInput)
            {
                // Output values are read after the reader is closed, when they are populated.
                parameter.Value = command.Parameters[i].Value;
            }
        }
    }

    private static string ToString(IEnumerable<StoredParameter> parameters)
    {
        // count lets the loop put ", " between entries but not after the last, and the text ends
        // with ";", so two inputs give "a: 1, b: 2;"; output entries also get an "OUT name (type)
        // " prefix.
        var count = parameters.Count();
        var result = new StringBuilder();
        var i = 1;
        foreach (var parameter in parameters)
        {
            if (!parameter.IsInput)
            {
                result.Append("OUT ").Append(parameter.Name).Append(" (").Append(parameter.Type).Append(") ");
            }

            result.Append(parameter.Name)
                .Append(": ")
                .Append(parameter.Value);

            if (i++ < count)
            {
                result.Append(", ");
            }
        }

        result.Append(';');
        return result.ToString();
    }

    private static string ToString(IEnumerable<KeyValuePair<string, object>> values)
    {
        var result = new StringBuilder();
        foreach (var value in values)
        {
            result.Append(value.Key).Append(": ").Append(value.Value).Append(", ");
        }

        // Swaps the trailing ", " for ";", so "a: 1, b: 2, " becomes "a: 1, b: 2;".
        result.Replace(", ", ";", result.Length - 2, 2);
        return result.ToString();
    }
}
