/*
 * Starts an external sandbox server through a platform-specific script, trying successive TCP
 * ports until the script reports success. It then connects over Ice, registers a local callback
 * servant and passes that callback proxy to the sandbox. The constructor creates the communicator
 * that Initialize and Dispose share. ServerProcessID reports -1 until Initialize has started a
 * process. Once a process exists, Dispose disposes the communicator and waits for the process,
 * killing it after the timeout.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;

namespace MireRio.Manager.Connections
{
    public class IceSandboxConnectionProxy : ISandboxConnectionProxy
    {
        /// <summary>
        /// Milliseconds Dispose waits for the server to exit by itself before killing it.
        /// </summary>
        private const int WaitServerExitTimeoutMs = 5000;

        private Process _serverProcess;
        private readonly string _pluginsSearchPath;
        private readonly string _pluginsLogPath;
        private MireRio.SandboxPrx _sandboxPrx;
        private readonly Ice.Communicator _communicator;
        /// <summary>
        /// Holds the first port to try, and after Initialize the port the server accepted.
        /// </summary>
        private int _tcpPort;
        /// <summary>
        /// Initialize tries count + 1 ports, from the start port through start + count inclusive.
        /// </summary>
        private readonly int _countPorts;
        private readonly ILogger _logger;

        /// <summary>
        /// Создаёт объект для подключения к песочнице C++
        /// </summary>
        public IceSandboxConnectionProxy(int startPort, int count, 
            string pluginsSearchPath, string pluginsLogPath, ILogger logger)
        {
            _pluginsSearchPath = !string.IsNullOrWhiteSpace(pluginsSearchPath)
                ? pluginsSearchPath : throw new ArgumentNullException(nameof(pluginsSearchPath));
            _pluginsLogPath = !string.IsNullOrWhiteSpace(pluginsLogPath)
                ? pluginsLogPath : throw new ArgumentNullException(nameof(pluginsLogPath));
            _tcpPort = startPort;
            _countPorts = count;
            _logger = logger;
            var array = Array.Empty<string>();
            var initData = new Ice.InitializationData();
            // The message size limit is set before the communicator is created.
            initData.properties = Ice.Util.createProperties();
            // Ice reads this property in kilobytes, so 20480 allows messages up to 20 MB.
            initData.properties.setProperty("Ice.MessageSizeMax", "20480");
            _communicator = Ice.Util.initialize(ref array, initData);
        }

        #region ISandboxConnectionProxy
        /// <inheritdoc />
        public void Dispose()
        {
            if (_serverProcess == null)
                return;

            // Stops the process from raising Exited during this deliberate shutdown.
            _serverProcess.EnableRaisingEvents = false;
           _communicator?.Dispose();

            if (!_serverProcess.WaitForExit(WaitServerExitTimeoutMs))
                _serverProcess.Kill();

            _serverProcess.Dispose();
        }

        /// <inheritdoc />
        public MireRio.SandboxPrx Initialize(MireRio.SandboxCallback callbackListener)
        {
            // Counts upward from the stored port, which stays unchanged until a start succeeds.
            var port = _tcpPort;

            while (!TryStartServerProcess(port, out _serverProcess))
            {
                // With start 10000 and count 3, the failure on 10003 raises port to 10004, which
                // is past 10003, so the loop throws.
                if (++port > _tcpPort + _countPorts)
                    throw new Exception();
            }

            // Stores the accepted port so the endpoint string below targets it.
            _tcpPort = port;

            var str = $"sandbox:tcp -h localhost -p {_tcpPort}";
            // checkedCast contacts the server to confirm the object's type, so this is the first
            // call over the connection.
            _sandboxPrx = MireRio.SandboxPrxHelper.checkedCast(_communicator.stringToProxy(str)
                .ice_twoway().ice_secure(false));

            // The callback adapter listens on localhost on a port the system picks.
            var objectAdapter = _communicator.createObjectAdapterWithEndpoints("sandboxCallback", "default -h localhost");

            objectAdapter.add(callbackListener, Ice.Util.stringToIdentity("sandboxCallback"));
            objectAdapter.activate();
            // uncheckedCast makes no remote call, which is enough for a servant registered just
            // above.
            var cbPrx = MireRio.SandboxCallbackPrxHelper.uncheckedCast(objectAdapter
                .createProxy(Ice.Util.stringToIdentity("sandboxCallback")));

            // Only after this call does the sandbox hold a proxy it can call back on.
            _sandboxPrx.InitiateCallback(cbPrx);

            return _sandboxPrx;
        }

        /// <inheritdoc />
        public int ServerProcessID => _serverProcess?.Id ?? -1;
        #endregion

        private bool TryStartServerProcess(int port, out Process serverProcess)
        {
            ProcessStartInfo startInfo;

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                startInfo = new ProcessStartInfo
                {
                    FileName = "/bin/bash",
                    RedirectStandardInput = true,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                // On Linux bash runs the script and each argument is a separate list entry, so
                // paths need no quoting.
                startInfo.ArgumentList.Add("./start_server.sh");
                startInfo.ArgumentList.Add(port.ToString());
                startInfo.ArgumentList.Add(_pluginsSearchPath);
                startInfo.ArgumentList.Add(_pluginsLogPath);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // On Windows the arguments form one string with quoted paths, plus a trailing flag
                // when a debugger is attached.
                var debugArgument = Debugger.IsAttached ? "debugger" : string.Empty;
                startInfo = new ProcessStartInfo
                {
                    FileName = "start_server.bat",
                    Arguments = $"{port} \"{_pluginsSearchPath}\" \"{_pluginsLogPath}\" {debugArgument}",
                    RedirectStandardInput = true,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
            }
            else
            {
                throw new PlatformNotSupportedException();
            }

            try
            {
                serverProcess = Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Сбой при запуске песочницы");
                serverProcess = null;
                return false;
            }

            // A script that has already exited counts as a failure, so the caller moves to the
            // next port.
            if (serverProcess.HasExited)
                return false;

            // Blocks for the script's first output line, which must parse as an integer no greater
            // than zero.
            if (!int.TryParse(serverProcess.StandardOutput.ReadLine(), out var resultCode) || resultCode > 0)
                return false;

            serverProcess.EnableRaisingEvents = true;
            return true;
        }
    }
}
