/*
 * Sets up the configurator's WPF application before any window exists: fatal logging of unhandled
 * exceptions, code-page encodings, both dispatcher helpers and the device code dictionary. It then
 * shows one first window picked from the command line, and writes the user settings back on exit.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using DipatcherHelper.Wpf;
using NLog;
using Valnevia.Swift.Wpf.View;
using Valnevia.Swift.Wpf.View.Loading;
using Valnevia.Swift.Wpf.ViewModel;
using ModelSettings = Valnevia.Swift.Model.Properties.Settings;

namespace Valnevia.Swift.Wpf;

/// <summary>
/// The configurator's start: logging, the dispatcher helpers, the settings and the device catalogue,
/// then the work-mode window, or the start view on the space file given on the command line.
/// </summary>
public partial class App
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        // Both handlers only log. Nothing marks the exception handled, so the application still
        // ends as it would without them.
        DispatcherUnhandledException += (s, a) => _logger.Fatal(a.Exception);
        AppDomain.CurrentDomain.UnhandledException += (s, a) => _logger.Fatal(a.ExceptionObject as Exception);
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        // Runs on the UI thread before any view model is made, so a helper that captures the
        // current dispatcher gets the UI one.
        GalaSoft.MvvmLight.Threading.DispatcherHelper.Initialize();
        Valnevia.DispatcherHelper.TryInitialize(new DispatcherHelperWpf());

        VELRENIA.Model.HopeToDevice.Init(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
            ModelSettings.Default.DictionariesFolder, ModelSettings.Default.HopeToDeviceCodeXml));

        // Only the first argument counts. No argument, or an empty one, opens the work-mode window
        // instead of the start view.
        var path = e.Args.FirstOrDefault();
        Window first = string.IsNullOrEmpty(path)
            ? new SelectWorkModeWindow { DataContext = new SelectWorkModeViewModel() }
            : new StartView { DataContext = new StartViewModel(path) };
        first.Show();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        Model.Settings.Save();
        base.OnExit(e);
    }
}
