using System.Threading;
using Microsoft.Extensions.Logging.Abstractions;
using MireRio.Manager.ConnectionsManagement;
using MireRio.Manager.SpaceManager.ConnectionsManagement;
using Valnevia.Data.Space;
using Valnevia.Services.Space;

namespace Grid
{
    /// <summary>
    /// Local command execution of the configurator: the sandbox manager with sandboxes started from
    /// the plugins folder, one port per sandbox from <see cref="StartPort"/>.
    /// </summary>
    public class SandboxConnections : SandboxConnectionsManager
    {
        public const int StartPort = 10100;

        public SandboxConnections(AddressSpace space, ObjectConsts communicationRoot, string pluginsSearchPath, string pluginsLogsPath, int count)
            : base(space, communicationRoot,
                new IceSandboxConnectionsFactory(StartPort, count, pluginsSearchPath, pluginsLogsPath, NullLogger.Instance, new SandboxJournalWriter()),
                count, NullLogger.Instance, false)
        {
        }

        public void Run() => RunAsync(CancellationToken.None).GetAwaiter().GetResult();
    }
}
