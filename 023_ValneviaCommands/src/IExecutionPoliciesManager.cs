using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Commands;

/// <summary>
/// Manager for <see cref="ExecutionPolicy"/> storage and control
/// </summary>
public interface IExecutionPoliciesManager
{
    /// <summary>
    /// Asynchronously iterate through all present execution policies
    /// </summary>
    /// <param name="cancellation"></param>
    /// <returns>Asynchronous enumerator of the <see cref="ExecutionPolicy"/></returns>
    IAsyncEnumerable<ExecutionPolicy> GetPoliciesAsync(CancellationToken cancellation = default);

    /// <summary>
    /// Asynchronously iterate through all occurences of specified policies
    /// </summary>
    /// <param name="policiesIds">Policies Ids presented by unique <see cref="Guid"/> values</param>
    /// <param name="cancellation"></param>
    /// <returns>Asynchronous enumerator of the <see cref="ExecutionPolicy"/></returns>
    IAsyncEnumerable<ExecutionPolicy> GetPoliciesByIdsAsync(IEnumerable<Guid> policiesIds, CancellationToken cancellation = default);

    /// <summary>
    /// Add or replace execution policies in a current manager implementation storage
    /// </summary>
    /// <param name="policies"></param>
    /// <param name="cancellation"></param>
    /// <returns>Task representing asynchronous operation. If any method implementation failure occurs, underlaying 
    /// exception will be throwed.</returns>
    Task AddOrUpdatePoliciesAsync(IEnumerable<ExecutionPolicy> policies, CancellationToken cancellation = default);

    /// <summary>
    /// Delete execution policies from a current manager implementation storage
    /// </summary>
    /// <param name="policiesIds">Unique Ids of affected policies</param>
    /// <param name="cancellation"></param>
    /// <returns>Task representing asynchronous operation. If any method implementation failure occurs, underlaying 
    /// exception will be throwed.</returns>
    Task DeletePoliciesAsync(IEnumerable<Guid> policiesIds, CancellationToken cancellation = default);
}
