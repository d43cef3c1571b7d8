using System.Threading;
using System.Threading.Tasks;
using MireRio.SyncedPluginsSpace;

namespace MireRio.Manager.ConnectionsManagement.Abstractions;

/// <summary>
/// Интерфейс менеджера подключений к песочницам.
/// Отвечает за создание и удаление подключений к песочницам
/// </summary>
public interface ISandboxConnectionsManager
{
    /// <summary>
    /// Creates a connection to a sandbox for the given plugin address space; addressSpaceId
    /// identifies it, and DeleteSandboxConnectionAsync later removes it by the same id.
    /// </summary>
    Task CreateSandboxConnectionAsync(SyncedPluginsAddressSpaceStub pluginsAddressSpace, 
        int addressSpaceId, 
        CancellationToken cancel);

    /// <summary>
    /// Удаляет подключение к песочнице
    /// </summary>
    /// <param name="addressSpaceId">ИД интерференс-СОМ по которому будет удален процесс</param>
    /// <param name="kill">Параметр указывающий нужно ли убивать процесс.</param>
    Task DeleteSandboxConnectionAsync(int addressSpaceId, 
        bool kill = false);
}
