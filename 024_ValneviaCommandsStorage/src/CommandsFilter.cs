/*
 * Describes which command records ICommandsReader.GetCommands and GetCommandsAsync are asked to
 * return: optional lists of users, targets, types and states, a time window and a completion
 * choice. The constructor snapshots each list, opens any missing time bound to the extreme
 * DateTimeOffset value and rejects an inverted window. The three static factories set only the
 * completion choice and the time bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Commands.Storage;

public class CommandsFilter
{
    public CommandsFilter(
        IEnumerable<Guid>? usersIds = null,
        IEnumerable<Guid>? targetsIds = null,
        IEnumerable<CommandType>? types = null,
        IEnumerable<CommandResultEx>? states = null,
        DateTimeOffset? from = null,
        DateTimeOffset? to = null,
        CompletedFilter completedFilter = CompletedFilter.Any)
    {
        // Each sequence is copied with ToArray, so later changes to the caller's collection do not
        // reach the filter; null becomes an empty list.
        UsersIds = usersIds?.ToArray() ?? [];
        TargetsIds = targetsIds?.ToArray() ?? [];
        Types = types?.ToArray() ?? [];
        States = states?.ToArray() ?? [];

        Completed = completedFilter;

        from ??= DateTimeOffset.MinValue;
        to ??= DateTimeOffset.MaxValue;

        // Runs after the defaults are filled, so only two supplied bounds can fail: a from one
        // hour after to throws, while equal bounds pass.
        if (from > to)
            throw new ArgumentException(string.Format(Valnevia.Data.Strings.Properties.Resources.FromLaterThenTo, from, to));

        From = from.Value;
        To = to.Value;
    }

    public static CommandsFilter AllCommands(DateTimeOffset? from = null, DateTimeOffset? to = null) =>
        new(
            completedFilter: CompletedFilter.Any,
            from: from,
            to: to);

    public static CommandsFilter CompletedCommands(DateTimeOffset? from = null, DateTimeOffset? to = null) =>
        new(
            completedFilter: CompletedFilter.CompletedOnly,
            from: from,
            to: to);

    public static CommandsFilter NotCompletedCommands(DateTimeOffset? from = null, DateTimeOffset? to = null) =>
        new(
            completedFilter: CompletedFilter.NotCompletedOnly,
            from: from,
            to: to);

    public IReadOnlyList<Guid> TargetsIds { get; }
    public IReadOnlyList<CommandType> Types { get; }
    public IReadOnlyList<CommandResultEx> States { get; }
    public DateTimeOffset From { get; }
    public DateTimeOffset To { get; }
    public IReadOnlyList<Guid> UsersIds { get; }
    public CompletedFilter Completed { get; }
}
