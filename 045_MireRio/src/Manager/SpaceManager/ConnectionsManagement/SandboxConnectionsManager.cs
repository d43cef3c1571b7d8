/*
 * Keeps one sandbox connection per address-space slot in a fixed-size array and presents them all
 * as one command manager. Command queries and cancellations go out to every live slot. PushCommand
 * is routed by object id, through the plugins address-space manager, to the first address space
 * that contains the object. Connections come from a factory; their events are raised again as this
 * class's events, and on deletion they are unsubscribed and disposed. When a connection reports
 * that its sandbox refused, the manager kills it and tries to recreate it up to ten times, five
 * seconds apart, until disposal cancels.
 */
using Valnevia.Commands;
using Valnevia.Data.Space;
using MireRio.Manager.ConnectionsManagement;
using MireRio.Manager.ConnectionsManagement.Abstractions;
using MireRio.Manager.SpaceManagement;
using MireRio.SyncedPluginsSpace;
using Valnevia.Services.CommandManager;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Events;
using Valnevia.Services.Space;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;
using MireRio.Manager.Connections;
using MireRio.Manager.Events;
using CommandsCompletedEventArgs = Valnevia.Services.CommandManager.Events.CommandsCompletedEventArgs;

namespace MireRio.Manager.SpaceManager.ConnectionsManagement;

public class SandboxConnectionsManager : ICommandManager, ISandboxConnectionsManager, IDisposable
{
    private readonly ISpace _space;
    private readonly ISandboxConnectionsFactory _connectionsFactory;
    private readonly ILogger _logger;

    private readonly PluginsAddressSpaceManager _pluginsSpacesManager;
    /// <summary>
    /// The index is the address-space id and null marks an empty slot. The length is
    /// maxSandboxConnectionsCount, so an id outside 0 to max-1 throws IndexOutOfRangeException.
    /// </summary>
    private readonly ISandboxConnection?[] _sandboxConnections;
    private readonly CancellationTokenSource _disposeCts;
    /// <summary>
    /// The token is kept apart from its source so the restart loop can still check it and pass it
    /// after Dispose has disposed the source.
    /// </summary>
    private readonly CancellationToken _disposeCancelToken;
    private readonly bool _throwExceptionsOnCreateObjects;

    public event EventHandler<CommandsCompletedEventArgs>? CommandsCompleted;
    public event EventHandler<ObjectEventsArgsEx>? EventsReceived;
    public event EventHandler<MeasuresArgsEx>? MeasuresReceived;
    public event EventHandler<SandboxEventArgs>? OnSandboxStart;
    public event EventHandler<CommandsStateChangedEventArgs>? CommandsStateChanged;
    public event EventHandler<OscillogramsDetectedEventArgs>? OscillogramsDetected;
    public event EventHandler<OscillogramsReceivedEventArgs>? OscillogramsReceived;
    public event EventHandler<NewDevicesEventArgs>? NewDevicesDetected;

    /// <summary>
    /// This and the other forwarding handlers pass on the original sender, so subscribers see the
    /// connection, not this manager, as sender.
    /// </summary>
    private void SandboxConnection_StateChanged(object? sender, CommandsStateChangedEventArgs e)
    {
        CommandsStateChanged?.Invoke(sender, e);
    }

    public bool CanExecute(IObjectCommand command)
    {
        return _sandboxConnections.Any(c => c is not null && c.CanExecute(command));
    }

    public IEnumerable<IObjectCommand> GetCommands(string userId, IEnumerable<CommandType> types)
    {
        foreach (var connection in _sandboxConnections)
        {
            if (connection is not null)
            {
                // The iterator reads the array only as it is enumerated, so connections added or
                // removed before their slot is reached change the result. A null types sequence is
                // passed on as null.
                foreach (var command in connection.GetCommands(userId, types?.Cast<CommandType>()))
                {
                    yield return command;
                }
            }
        }
    }

    public bool PushCommand(IObjectCommand command)
    {
        // Returns false when no address space holds the object or when its slot has no connection.
        var connection = GetConnectionByObjectId(command.ObjectId);

        if (connection is null)
        {
            return false;
        }

        return connection.PushCommand(command);
    }

    private void SandboxConnection_CommandsCompleted(object? sender, CommandsCompletedEventArgs e)
    {
        CommandsCompleted?.Invoke(sender, e);
    }

    /// <summary>
    /// The id is sent to every live connection; the connection that owns the command is not looked
    /// up first.
    /// </summary>
    public void CancelCommand(int id)
    {
        foreach (var connection in _sandboxConnections)
        {
            connection?.CancelCommand(id);
        }
    }

    public void CancelCommand(IObjectCommand command)
    {
        foreach (var connection in _sandboxConnections)
        {
            connection?.CancelCommand(command.Id);
        }
    }

    public SandboxConnectionsManager(
        ISpace space, ObjectConsts communicationRootTypeId,
        ISandboxConnectionsFactory connectionsFactory, int maxSandboxConnectionsCount, ILogger logger, bool throwExceptionsOnCreateObjects)
    {
        _disposeCts = new CancellationTokenSource();
        _disposeCancelToken = _disposeCts.Token;

        _space = space ?? throw new ArgumentNullException(nameof(space));
        _connectionsFactory = connectionsFactory ?? throw new ArgumentNullException(nameof(connectionsFactory));
        _logger = logger;

        // The keys this manager returns are used as indexes into _sandboxConnections, so both are
        // sized by maxSandboxConnectionsCount.
        _pluginsSpacesManager = new PluginsAddressSpaceManager(_space, communicationRootTypeId, maxSandboxConnectionsCount, logger);
        _sandboxConnections = new ISandboxConnection[maxSandboxConnectionsCount];

        _pluginsSpacesManager.SetSandboxConnectionsManager(this);

        _throwExceptionsOnCreateObjects = throwExceptionsOnCreateObjects;
    }

    public void Dispose()
    {
        // The back-reference is cleared and the address-space manager disposed first. The token is
        // then cancelled so a running restart loop stops, and only after that are the connections
        // closed.
        _pluginsSpacesManager.SetSandboxConnectionsManager(null);
        _pluginsSpacesManager.Dispose();

        _disposeCts.Cancel();
        _disposeCts.Dispose();

        DeleteAllConnections();
    }

    public async Task RunAsync(CancellationToken cancel)
    {
        await _pluginsSpacesManager.LoadAsync(cancel);
    }

    public ISandboxConnection? GetConnectionByObjectId(int objectId)
    {
        var containsAddressSpaces = _pluginsSpacesManager.GetPluginsSpacesContainsObject(objectId);

        if (containsAddressSpaces.Length == 0)
        {
            return null;
        }

        // The length check above guarantees an element here. When several address spaces contain
        // the object, the first in the returned array wins.
        var firstAddressSpaceId = containsAddressSpaces.FirstOrDefault().Key;
        // This can still be null if that slot's connection was never created or has been deleted.
        return _sandboxConnections[firstAddressSpaceId];
    }

    public bool IsCreatedInSandbox(int id)
    {
        var @object = _space.GetObjectById(id);

        // An id unknown to the space counts as not created in any sandbox.
        if (@object is null)
            return false;

        return IsCreatedInSandbox(@object);
    }

    public bool IsCreatedInSandbox(SpaceObject @object)
    {
        foreach (var connection in _sandboxConnections)
        {
            if (connection is not null && connection.IsCreatedInSandbox(@object))
                return true;
        }

        return false;
    }

    public async Task CreateSandboxConnectionAsync(SyncedPluginsAddressSpaceStub pluginsAddressSpace, int addressSpaceId, CancellationToken cancel)
    {
        // Handlers are attached before Run, so events raised while the connection starts are
        // already forwarded.
        var connection = _connectionsFactory.CreateConnection(addressSpaceId, _space, pluginsAddressSpace, _throwExceptionsOnCreateObjects);

        connection.CommandsCompleted += SandboxConnection_CommandsCompleted;
        connection.CommandsStateChanged += SandboxConnection_StateChanged;
        connection.EventsReceived += SandboxConnection_EventsReceived;
        connection.MeasuresReceived += SandboxConnection_MeasuresReceived;
        connection.SandboxRefused += SandboxConnection_SandboxRefused;
        connection.OscillogramsDetected += SandboxConnection_OscillogramsDetected;
        connection.OscillogramsReceived += SandboxConnection_OscillogramsReceived;
        connection.NewDevicesDetected += SandboxConnection_NewDevicesDetected;

        // The connection is stored before Run, so routing, cancellation and deletion can reach it
        // while it starts. If Run throws, it stays in the slot and OnSandboxStart is not raised.
        _sandboxConnections[addressSpaceId] = connection;

        await connection.Run(cancel);

        OnSandboxStart?.Invoke(this, new SandboxEventArgs(addressSpaceId, pluginsAddressSpace));
    }

    public async Task DeleteSandboxConnectionAsync(int addressSpaceId, bool kill = false)
    {
        var connection = _sandboxConnections[addressSpaceId];
        // The slot is cleared before any await, so no new command is routed to a connection that
        // is shutting down.
        _sandboxConnections[addressSpaceId] = null;

        if (connection is null)
        {
            _logger.LogError("Невозможно закрыть соединение с песочницей Id={Id}. Не найден объект соединения", addressSpaceId);
            return;
        }

        if (kill)
        {
            // Kill happens before unsubscribing and disposing, so events raised while it dies are
            // still forwarded.
            await connection.Kill();
        }

        // Unsubscribing and disposing run on the thread pool, and the returned task completes once
        // they finish.
        await Task.Run(()=>
        {
            CloseConnection(connection);
        });
    }

    private void SandboxConnection_MeasuresReceived(object? sender, MeasuresArgsEx e)
    {
        MeasuresReceived?.Invoke(sender, e);
    }

    private void SandboxConnection_EventsReceived(object? sender, ObjectEventsArgsEx e)
    {
        EventsReceived?.Invoke(sender, e);
    }

    /// <summary>
    /// Each read builds a new array that holds only the live connections.
    /// </summary>
    public IReadOnlyList<ISandboxConnection?> SandboxConnections => _sandboxConnections.Where(sc => sc is not null).ToArray();

    private void DeleteAllConnections()
    {
        // Each slot is taken and nulled before its connection is closed, and all slots are closed
        // in parallel.
        Parallel.For(0, _sandboxConnections.Length, i =>
        {
            var connection = _sandboxConnections[i];
            _sandboxConnections[i] = null;

            if (connection is not null)
            {
                CloseConnection(connection);
            }
        });
    }

    private void CloseConnection(ISandboxConnection sandboxConnection)
    {
        // All eight handlers attached in CreateSandboxConnectionAsync are removed before Dispose,
        // so events raised during disposal are not forwarded.
        sandboxConnection.CommandsCompleted -= SandboxConnection_CommandsCompleted;
        sandboxConnection.CommandsStateChanged -= SandboxConnection_StateChanged;
        sandboxConnection.EventsReceived -= SandboxConnection_EventsReceived;
        sandboxConnection.MeasuresReceived -= SandboxConnection_MeasuresReceived;
        sandboxConnection.SandboxRefused -= SandboxConnection_SandboxRefused;
        sandboxConnection.OscillogramsDetected -= SandboxConnection_OscillogramsDetected;
        sandboxConnection.OscillogramsReceived -= SandboxConnection_OscillogramsReceived;
        sandboxConnection.NewDevicesDetected -= SandboxConnection_NewDevicesDetected;

        sandboxConnection.Dispose();
    }

    private void SandboxConnection_NewDevicesDetected(object? sender, NewDevicesEventArgs e)
    {
        NewDevicesDetected?.Invoke(sender, e);
    }

    private void SandboxConnection_OscillogramsReceived(object? sender, OscillogramsReceivedEventArgs e)
    {
        OscillogramsReceived?.Invoke(sender, e);
    }

    private void SandboxConnection_OscillogramsDetected(object? sender, OscillogramsDetectedEventArgs e)
    {
        OscillogramsDetected?.Invoke(sender, e);
    }

    private async void SandboxConnection_SandboxRefused(object? sender, SandboxEventArgs e)
    {
        // Each pass deletes with kill and then recreates. A failed create waits 5 seconds, so ten
        // failures add up to ten waits, about 50 seconds, before giving up.
        var triesLeft = 10;

        // The loop also ends as soon as disposal cancels the token.
        while (triesLeft-- > 0 && !_disposeCancelToken.IsCancellationRequested)
        {
            try
            {
                // On later passes this removes the connection left in the slot by the failed
                // create. If the slot is already empty, DeleteSandboxConnectionAsync logs an error
                // and returns.
                await DeleteSandboxConnectionAsync(e.SandboxId, true);
            }
            catch (Exception ex)
            {
                // A failed delete is only logged, and recreation is still attempted.
                _logger.LogError(ex, "Сбой при аварийном завершении песочницы");
            }

            try
            {
                _logger.LogWarning("Перезапускаем песочницу id={Id} после сбоя...", e.SandboxId);
                await CreateSandboxConnectionAsync(e.PluginsSpace, e.SandboxId, _disposeCancelToken);
                return;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Сбой при попытке перезапуска песочницы после сбоя");

                try
                {
                    // If disposal cancels during the wait, the loop breaks out to the final error
                    // log.
                    await Task.Delay(5000, _disposeCancelToken);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }

        // This line is reached both when all attempts are used up and when disposal stops the
        // loop.
        _logger.LogError("Исчерпали все попытки перезапуска песочницы id={Id}", e.SandboxId);
    }
}
