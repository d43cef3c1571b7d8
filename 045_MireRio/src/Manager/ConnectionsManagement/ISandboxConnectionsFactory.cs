using MireRio.Manager.Connections;
using MireRio.SyncedPluginsSpace;
using Valnevia.Services.Space;

namespace MireRio.Manager.ConnectionsManagement;

/// <summary>
/// Фабрика, создающая подключения к песочницам
/// </summary>
public interface ISandboxConnectionsFactory
{
    /// <summary>
    /// Создать подключение
    /// </summary>
    /// <param name="space">Адресное пространство</param>
    /// <param name="pluginsAddressSpace">Адресное пространство плагиннов в песочнице</param>
    /// <param name="sandboxId">Идентификатор песочницы; начальный порт песочницы равен startPort + sandboxId * count</param>
    ISandboxConnection? CreateConnection(int sandboxId, 
        IReadOnlySpace? space, 
        SyncedPluginsAddressSpaceStub? pluginsAddressSpace, 
        bool throwExceptionsOnCreateObjects);
}
