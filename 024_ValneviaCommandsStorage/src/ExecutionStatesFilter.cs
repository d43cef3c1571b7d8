/*
 * Describes which execution states ICommandsReader.GetExecutionStatesAsync is asked to return:
 * optional command ids and states, a time window and a Last flag. Construction copies the
 * sequences, fills missing bounds with DateTimeOffset.MinValue and MaxValue, and throws
 * ArgumentException when from is later than to. LastStates and AllStates differ only in the Last
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Strings.Properties;

namespace Valnevia.Commands.Storage;

/// <summary>
///     Filter for execution states
/// </summary>
public class ExecutionStatesFilter
{
    /// <summary>
    /// Two public state groups, four completed and five not completed, that callers can pass as the
    /// states argument; this class does not use them itself.
    /// </summary>
    public static readonly CommandResultEx[] CompletedStates =
    [
        CommandResultEx.Fault,
        CommandResultEx.Success,
        CommandResultEx.PolicyFailed,
        CommandResultEx.Cancelled
    ];

    public static readonly CommandResultEx[] NotCompletedStates =
    [
        CommandResultEx.Created,
        CommandResultEx.Assigned,
        CommandResultEx.Acknowledged,
        CommandResultEx.Running,
        CommandResultEx.Transferred
    ];

    public IReadOnlyList<Guid> CommandsIds { get; }
    public IReadOnlyList<CommandResultEx> States { get; }
    public bool Last { get; }
    public DateTimeOffset From { get; }
    public DateTimeOffset To { get; }

    public ExecutionStatesFilter(IEnumerable<Guid>? commandsIds = null,
        IEnumerable<CommandResultEx>? states = null,
        bool last = false,
        DateTimeOffset? from = null,
        DateTimeOffset? to = null)
    {
        // If we want to be immutable we need to clone provided collection
        CommandsIds = commandsIds?.ToArray() ?? [];
        States = states?.ToArray() ?? [];
        // Last is only stored; nothing in this class acts on it.
        Last = last;

        from ??= DateTimeOffset.MinValue;
        to ??= DateTimeOffset.MaxValue;

        // The check sees the filled defaults, so an omitted bound can never trigger it.
        if (from > to)
            throw new ArgumentException(string.Format(Resources.FromLaterThenTo, from, to));

        From = from.Value;
        To = to.Value;
    }

    public static ExecutionStatesFilter LastStates(IEnumerable<Guid>? commandsIds = null)
        => new(commandsIds: commandsIds, last: true);

    public static ExecutionStatesFilter AllStates(IEnumerable<Guid>? commandsIds = null)
        => new(commandsIds: commandsIds, last: false);
}
