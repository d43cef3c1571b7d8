using System;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Data.Space;
using MireRio.Manager.Events;
using Valnevia.Services.CommandManager;
using Valnevia.Services.Space.Opc;

namespace MireRio.Manager.Connections;

/// <summary>
/// Подключение к песочнице
/// </summary>
public interface ISandboxConnection : ICommandManager, IDisposable
{
    /// <summary>
    /// Запуск песочницы
    /// </summary>
    Task Run(CancellationToken cancel);

    /// <summary>
    /// Принудительное  завершение работы песочницы
    /// </summary>
    Task Kill();

    /// <summary>
    /// Проверка, был ли объект создан в этой песочнице
    /// </summary>
    bool IsCreatedInSandbox(IObject? @object);

    /// <summary>
    /// Data and status pushed from the sandbox reach subscribers through these events.
    /// </summary>
    event EventHandler<ObjectEventsArgsEx>? EventsReceived;
    event EventHandler<MeasuresArgsEx>? MeasuresReceived;
    event EventHandler<OscillogramsDetectedEventArgs>? OscillogramsDetected;
    event EventHandler<OscillogramsReceivedEventArgs>? OscillogramsReceived;
    /// <summary>
    /// Raised when the sandbox refuses to work.
    /// </summary>
    event EventHandler<SandboxEventArgs>? SandboxRefused;
    event EventHandler<NewDevicesEventArgs>? NewDevicesDetected;

    /// <summary>
    /// Адресное пространство плагинов песочницы
    /// </summary>
    IReadOnlyAddressSpace? PluginsAddressSpace { get; }
}

/// <summary>
/// Starts one host process and gives its Ice proxy; the callback listener is passed in so the host
/// can call back into this process.
/// </summary>
public interface ISandboxConnectionProxy : IDisposable
{
    /// <summary>
    /// Создать песочницу и получить прокси
    /// </summary>
    MireRio.SandboxPrx? Initialize(MireRio.SandboxCallback callbackListener);

    /// <summary>
    /// Process id of the host, used to find or kill it.
    /// </summary>
    int ServerProcessID { get; }
}

public delegate void OnSandboxRefused();
