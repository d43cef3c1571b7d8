/*
 * Converts execution policies between the model type and storage records, sending writes to the
 * commands writer and reads to the commands reader. Durations go to storage as whole seconds and
 * come back as TimeSpan values, so sub-second parts do not survive a round trip. Both read methods
 * stream records lazily and end the sequence once cancellation is requested.
 */
using Valnevia.Commands.Storage;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Utils.Extensions;

namespace Valnevia.Commands;

public class ExecutionPoliciesManager : IExecutionPoliciesManager
{
    private readonly ICommandsReader _commandsReader;
    private readonly ICommandsWriter _commandsWriter;
    public ExecutionPoliciesManager(ICommandsReader commandsReader, ICommandsWriter commandsWriter)
    {
        _commandsReader = commandsReader ?? throw new ArgumentNullException(nameof(commandsReader));
        _commandsWriter = commandsWriter ?? throw new ArgumentNullException(nameof(commandsWriter));
    }

    public Task AddOrUpdatePoliciesAsync(IEnumerable<ExecutionPolicy> policies, CancellationToken cancellation = default)
    {
        // The whole input is converted and collected into an array before the writer is called, so
        // a lazy sequence is enumerated only once here.
        var dbPolicies = policies
            .Select(p => ToAddOrUpdateArgs(p))
            .ToArray();
        
        return _commandsWriter.AddOrUpdateExecutionPoliciesAsync(dbPolicies, cancellation);
    }

    public Task DeletePoliciesAsync(IEnumerable<Guid> policiesIds, CancellationToken cancellation = default)
    {
        return _commandsWriter.DeleteExecutionPoliciesAsync(policiesIds.AsArray(), cancellation);
    }

    /// <summary>
    /// Получить все политики исполнения без их детальных расчетов (Users и Executors) 
    /// </summary>
    public async IAsyncEnumerable<ExecutionPolicy> GetPoliciesAsync([EnumeratorCancellation] CancellationToken cancellation = default)
    {
        var dbPolicies = await _commandsReader.GetExecutionPoliciesAsync(cancellation: cancellation).ToListAsync();
        await foreach (var p in _commandsReader.GetExecutionPoliciesAsync(cancellation: cancellation))
        {
            // Checked before each yield, so a cancelled enumeration stops quietly instead of
            // yielding more policies.
            if (cancellation.IsCancellationRequested)
            {
                break;
            }
            
            yield return ToModel(p);
        }
    }

    /// <summary>
    /// Получить политики исполнения по идентификаторам без их детальных расчетов (Users и Executors) 
    /// </summary>
    public async IAsyncEnumerable<ExecutionPolicy> GetPoliciesByIdsAsync(IEnumerable<Guid> policiesIds, [EnumeratorCancellation]CancellationToken cancellation = default)
    {
        // The ids go through AsArray before the reader query, and each record the reader returns
        // is mapped one to one.
        await foreach (var p in _commandsReader.GetExecutionPoliciesAsync(policiesIds.AsArray(), cancellation: cancellation))
        {
            if (cancellation.IsCancellationRequested)
            {
                break;
            }
            
            yield return ToModel(p);
        }
    }
    
    private ExecutionPolicy ToModel(ICommandPolicyRecord dbPolicy)
    {
        // MaxDuration and RetryDelay are stored as seconds; a stored 90 becomes a TimeSpan of 1
        // minute 30 seconds.
        return new ExecutionPolicy(dbPolicy.Id, dbPolicy.Name, TimeSpan.FromSeconds(dbPolicy.MaxDuration), dbPolicy.MaxTryCount, 
            TimeSpan.FromSeconds(dbPolicy.RetryDelay), dbPolicy.Priority);
    }
    
    private AddOrUpdateExecutionPolicyArgs ToAddOrUpdateArgs(ExecutionPolicy p)
    {
        // The int cast truncates fractional seconds: a MaxDuration of 2.9 seconds is written as 2
        // and reads back as 2 seconds.
        return new AddOrUpdateExecutionPolicyArgs(p.Id, p.Name, (int)p.MaxDuration.TotalSeconds, p.MaxTryCount, (int)p.RetryDelay.TotalSeconds, p.Priority);
    }
}
