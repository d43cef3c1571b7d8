using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Dp01StandIn;
using Valnevia;
using VELRENIA.RCD.Model;
using VELRENIA.RCD.ViewModel;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Rcd.Tests
{
    /// <summary>
    /// A pseudo serial port pair from socat; the DP-01 stand-in sits on one end unless told not to.
    /// </summary>
    public sealed class DisplayLine : IDisposable
    {
        /// <summary>
        /// The socat process that holds both ends; it is killed on Dispose.
        /// </summary>
        private readonly Process _socat;
        /// <summary>
        /// Null when the line is built without a display.
        /// </summary>
        private readonly Dp01Display _display;
        private readonly string _dir;
        /// <summary>
        /// Path of the link the app opens; it names a pseudo-terminal rather than a real device.
        /// </summary>
        public string AppPort { get; }

        /// <summary>
        /// Lazy makes this run once per process, however many lines or test classes ask for it.
        /// </summary>
        private static readonly Lazy<bool> SetUp = new(() =>
        {
            // As the program's start does: the UI dispatcher helper and the device catalogue. The
            // history file goes under Documents, here a temp home.
            var home = Path.Combine(Path.GetTempPath(), "rcd-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(home);
            // The temporary home is removed when the process exits, not after each test.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(home, true);
            // Both variables are set so that lookups of the Documents folder resolve to the
            // temporary home.
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", home);
            DispatcherHelper.TryInitialize(new NoUiDispatcher());
            HopeToDeviceXml.Initialize(Path.Combine(AppContext.BaseDirectory, "Plugins", "DlmsCosemFiles", "HopeToDevice.xml"));
            return true;
        });

        /// <summary>
        /// Called by tests that need the setup but no line.
        /// </summary>
        public static void EnsureSetUp() => _ = SetUp.Value;

        public DisplayLine(bool withDisplay = true)
        {
            EnsureSetUp();
            _dir = Directory.CreateTempSubdirectory("dp01-").FullName;
            AppPort = Path.Combine(_dir, "app");
            var devicePort = Path.Combine(_dir, "dev");
            // Each pty is raw with echo off, so bytes pass through unchanged, and each is linked
            // under the given path.
            _socat = Process.Start(new ProcessStartInfo("socat",
                $"pty,raw,echo=0,link={AppPort} pty,raw,echo=0,link={devicePort}"));
            // The links may not exist yet when socat starts, so the constructor polls every 20 ms
            // for up to five seconds before giving up.
            var deadline = DateTime.Now.AddSeconds(5);
            while (!(File.Exists(AppPort) && File.Exists(devicePort)))
            {
                if (DateTime.Now > deadline)
                    throw new TimeoutException("socat gave no pty pair");
                Thread.Sleep(20);
            }
            if (withDisplay)
                _display = new Dp01Display(devicePort);
        }

        public void Dispose()
        {
            // The display is closed first, while its end of the pair still exists.
            _display?.Dispose();
            _socat.Kill();
            // Waits up to two seconds for socat to exit before the directory holding its links is
            // deleted.
            _socat.WaitForExit(2000);
            Directory.Delete(_dir, true);
        }

        public RemoteCustomerDisplayViewModel NewViewModel(bool usbRf = false)
        {
            // A 500 ms answer timeout with two retries keeps failed exchanges short.
            var vm = new RemoteCustomerDisplayViewModel { PortName = AppPort, TimeoutAnswer = 500, CountRetry = 2, UsbRfFlag = usbRf };
            // A pty has no modem lines to raise.
            var port = Port(vm);
            port.DtrEnable = false;
            port.RtsEnable = false;
            return vm;
        }

        /// <summary>
        /// Runs one exchange as the communication dialog does: on a worker, then the port is closed.
        /// </summary>
        public static void Exchange(RemoteCustomerDisplayViewModel vm, string exchange, bool closePort = true)
        {
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            // The exchange is found by name among the view model's private instance methods and
            // called with a worker and empty work arguments, as a BackgroundWorker's DoWork would
            // receive them.
            var method = vm.GetType().GetMethod(exchange, BindingFlags.Instance | BindingFlags.NonPublic);
            try
            {
                method.Invoke(vm, new object[] { worker, new DoWorkEventArgs(null) });
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the exchange's own exception with its original stack trace instead of
                // the reflection wrapper.
                ExceptionDispatchInfo.Throw(e.InnerException);
            }
            finally
            {
                var port = Port(vm);
                // The port is closed even when the exchange threw, unless the caller keeps it open
                // for a following exchange.
                if (closePort && port.IsOpen)
                    port.Close();
            }
        }

        /// <summary>
        /// Reads the view model's private serial port field.
        /// </summary>
        private static SerialPort Port(RemoteCustomerDisplayViewModel vm) =>
            (SerialPort)vm.GetType().GetField("_serialPort", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vm);

        /// <summary>
        /// No UI thread here: the command re-checks the dispatcher would run are dropped.
        /// </summary>
        private sealed class NoUiDispatcher : IDispatcherHelper
        {
            /// <summary>
            /// Each method returns a finished task, or returns at once, without running the action.
            /// </summary>
            public Task RunAsync(Action action) => Task.CompletedTask;
            public Task RunAsyncIfNeed(Action action) => Task.CompletedTask;
            public Task RunAsyncIfNeed(Func<Task> action) => Task.CompletedTask;
            public void Invoke(Action action) { }
        }
    }
}
