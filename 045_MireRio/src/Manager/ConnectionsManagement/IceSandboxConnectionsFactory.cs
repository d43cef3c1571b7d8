/*
 * Creates sandbox connections, each wrapping an Ice proxy with its own port block taken from the
 * sandbox id. The constructor validates its arguments and builds the plugin search and log paths
 * once, per platform: on Linux they become Wine-style drive paths, on Windows they are kept as
 * given. It also creates a LogCleaner on the log root, which Dispose releases.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using Valnevia.Journal;
using MireRio.Manager.Connections;
using MireRio.Manager.Helpers;
using MireRio.SyncedPluginsSpace;
using Valnevia.Services.Space;

namespace MireRio.Manager.ConnectionsManagement;

/// <summary>
/// Фабрика, создающая подключения к песочницам
/// </summary>
public class IceSandboxConnectionsFactory : ISandboxConnectionsFactory, IDisposable
{
    /// <summary>
    /// TCP-порт, на котором запустится Ice-сервер в  песочнице. 
    /// </summary>
    private int _startPort;

    /// <summary>
    /// Кол-во перебираемых портов
    /// </summary>
    private int _countPorts;

    /// <summary>
    /// Путь для поиска библиотек плагинов песочницы
    /// </summary>
    private readonly string _pluginsSearchPath;

    /// <summary>
    /// Путь для записи логов плагинов
    /// </summary>
    private readonly string _pluginsLogPath;

    /// <summary>
    /// Логгер
    /// </summary>
    private readonly ILogger _logger;
    private readonly IJournalWriter _journalWriter;

    private readonly LogCleaner _logCleaner;

    public IceSandboxConnectionsFactory(int startPort, 
        int countPorts, 
        string pluginsSearchPath, 
        string pluginsLogPath, 
        ILogger logger, IJournalWriter journalWriter)
    {
        // Empty or whitespace-only paths are rejected as well as null.
        if (string.IsNullOrWhiteSpace(pluginsSearchPath))
        {
            throw new ArgumentNullException("pluginsSearchPath");
        }

        if (string.IsNullOrWhiteSpace(pluginsLogPath))
        {
            throw new ArgumentNullException("pluginsLogPath");
        }

        // The accepted range is 0 to 65535 inclusive; anything else throws.
        _startPort = startPort >= 0 && startPort <= 65535
            ? startPort
            : throw new ArgumentException("TCP-порт должет быть > 0 и < 65535", nameof(startPort));
        // The accepted count is 0 to 1000 inclusive; anything else throws.
        _countPorts = countPorts >= 0 && countPorts <= 1000
            ? countPorts
            : throw new ArgumentException("Кол-во перебираемых потртов должно быть > 0 и < 1000", nameof(countPorts));

        _logger = logger;
        _journalWriter = journalWriter;

        // On Linux, backslashes are doubled in the path and in the trailing separator, matching
        // the doubling done by ReplacePathForWine.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            _pluginsSearchPath = ReplacePathForWine(pluginsSearchPath) + "\\\\";
            // The log path gets a timestamp subfolder, so each factory instance writes plugin logs
            // to a new folder.
            _pluginsLogPath = ReplacePathForWine(Path.Combine(pluginsLogPath, DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss"))) + "\\\\";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            _pluginsSearchPath = pluginsSearchPath + "\\";
            _pluginsLogPath = Path.Combine(pluginsLogPath, DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss")) + "\\";
        }
        else
        {
            throw new PlatformNotSupportedException();
        }

        // LogCleaner gets the root log path, not the timestamped subfolder.
        _logCleaner = new LogCleaner(pluginsLogPath, logger);
    }

    public ISandboxConnection? CreateConnection(int sandboxId, 
        IReadOnlySpace? space, 
        SyncedPluginsAddressSpaceStub? pluginsAddressSpace, 
        bool throwExceptionsOnCreateObjects)
    {
        // Each sandbox gets its own block of ports: with startPort 10000, countPorts 10 and
        // sandboxId 3, the proxy starts at 10030 and may use up to 10 ports.
        return new SandboxConnection(
            sandboxId,
            new IceSandboxConnectionProxy(
                _startPort + sandboxId * _countPorts, 
                _countPorts, 
                _pluginsSearchPath, 
                _pluginsLogPath, 
                _logger), 
            space,
            pluginsAddressSpace,
            _logger,
            throwExceptionsOnCreateObjects,
            _journalWriter);
    }

    /// <summary>
    /// Maps a Unix path onto the Z: drive, for example "/opt/plugins" becomes "z:\\opt\\plugins",
    /// with each slash turned into two backslashes.
    /// </summary>
    private static string ReplacePathForWine(string linuxPath) => @"z:" + (linuxPath.Replace(@"/", @"\\"));

    public void Dispose()
    {
        _logCleaner.Dispose();
    }
}
