/*
 * Keeps one static logger that each Set call replaces; SignStorage's constructor sets it.
 */
using Microsoft.Extensions.Logging;

namespace Valnevia.Space.Storage.SQLite;

internal static class LoggerHolder
{
    public static ILogger Logger { get; private set; }
    
    public static void Set(ILogger logger)
    {
        Logger = logger;
    }
}
