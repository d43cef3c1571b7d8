/*
 * Shuts down the WPF application when asked or when the given cancellation token is cancelled, and
 * uses a flag so later requests return early without logging or shutting down again.
 */
using DispatcherHelper;
using Valnevia.Swift.Model;
using NLog;
using System.Threading;
using System.Windows;

namespace Valnevia.Swift.Wpf
{
    /// <summary>Закрывает приложения.</summary>
    internal class AppShutdowner
    {
        private readonly Application _app;

        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private bool _isShutdowned;

        internal AppShutdowner(Application app, CancellationToken shutdownToken)
        {
            _app = app;
            // Cancelling the token calls Shutdown, and if the token is already cancelled, Register
            // runs the callback right away inside this constructor.
            shutdownToken.Register(Shutdown);
        }

        public void Shutdown()
        {
            Instance.RunAsync(() =>
            {
                // The flag is checked and set inside the action passed to RunAsync, so the token
                // callback and direct calls share the same guard.
                if (_isShutdowned)
                {
                    return;
                }

                _logger.Info("Закрываю приложение");
                _isShutdowned = true;
                _app.Shutdown();
            }).FireAndForget();
        }
    }
}
