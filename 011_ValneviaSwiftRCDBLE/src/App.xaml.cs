/*
 * Sets up the WPF application at startup: it points logging at a per-platform directory, hooks
 * crash logging, and loads saved settings and HopeToDevice, shutting down if that load fails. It
 * then picks a work mode and builds the shared Mb03Wrapper, BLEEnumerator and DpConfigurer. It
 * hands these to Loader to get the main view model and shows MainWindow with it. If any step of
 * that construction throws, the process exits after showing the error.
 */
using DipatcherHelper.Wpf;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03;
using Valnevia.Swift.RCD.BLE.Model.Hope;
using Valnevia.Swift.RCD.BLE.View;
using Valnevia.Swift.RCD.BLE.View.Windows;
using Valnevia.Swift.Utils.Helpers;
using NLog;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace Valnevia.Swift.RCD.BLE;

public partial class App
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();

    protected override void OnStartup(StartupEventArgs e)
    {
        // Runs before anything else so the log_directory layout variable is already set when the
        // handlers below and later steps write their first log entries.
        ConfigureNLogDirectory();

        DispatcherUnhandledException += (s, id) => { _logger.Fatal(id.Exception); };
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

        // Makes legacy code-page encodings available through Encoding.GetEncoding, which .NET Core
        // and later do not provide by default.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        DispatcherHelper.TryInitialize(new DispatcherHelperWpf());

        {
            try
            {
                // A failure here is only logged; startup goes on with whatever settings are
                // loaded.
                BLE.Properties.Settings.Default.Upgrade();
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, "Исключение при апргейде сеттингов");
            }

            try
            {
                // Unlike the settings upgrade, a failure here is fatal: the user sees an error box
                // and the app shuts down before any window is created.
                HopeToDeviceSingletone.Initialize();
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, "Ошибка при загрузке HopeToDevice");
                MessageBox.Show("Ошибка при загрузке HopeToDevice", BLE.Properties.Resources.Error, MessageBoxButton.OK,
                    MessageBoxImage.Error);
                Shutdown();
                return;
            }
        }

        WorkMode workMode;
        // Outside factory mode there is no choice to make. In factory mode the user picks in a
        // modal dialog, and any selection other than Manual maps to FactoryAutomaticMode.
        if (Model.HopeSql.HopeMode.IsFactoryMode == false)
            workMode = WorkMode.ManualMode;
        else
        {
            var modeWindow = new SelectModeWindow();
            modeWindow.ShowDialog();
            workMode = modeWindow.SelectedMode == SelectModeWindow.Mode.Manual ? WorkMode.FactoryManualMode : WorkMode.FactoryAutomaticMode;
        }

        try
        {
            // The single wrapper is shared by the enumerator and the configurer, and its
            // Mb03Device is passed on to Loader, so all three work with the same scanner.
            var mb03Scanner = new Mb03Wrapper(MySettings.Instance.SelectedModemType);
            var bleEnumerator = new BLEEnumerator(false, workMode, MySettings.Instance.SelectedModemType, mb03Scanner);
            var dpConfigurer = new DpConfigurer(MySettings.Instance.SelectedModemType, mb03Scanner);

            var viewModel = Loader.Create(CreateStoredProcedureExecuter(), dpConfigurer, bleEnumerator, mb03Scanner.Mb03Device, workMode, pathToDbliteFile: MySettings.Instance.PathToDbFile);

            var window = new MainWindow { DataContext = viewModel };
            window.Show();
        }
        catch (Exception ex)
        {
            _logger.Fatal(ex);
            MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            System.Environment.Exit(0);
        }
    }

    private static IStoredProcExecuter CreateStoredProcedureExecuter()
    {
        // The connection string is passed as a delegate rather than a value, so the executor reads
        // the current setting each time it invokes it.
        return new StoredProcExecuter(() => MySettings.Instance.HopeSqlConnectionString);
    }

    private static void ConfigureNLogDirectory()
    {
        // Only the letter case of the folder name differs between Windows and other platforms.
        var directoryName = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "Valnevia.Swift.Nightjar" : "valnevia.swift.nightjar";
        LogManager.Configuration.Variables["log_directory"] = FilePathHelper.GetPathToLogDirectory(directoryName);
    }

    private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // Exception objects are logged and shown with their stack trace. Other thrown objects are
        // only logged with their runtime type, without a message box.
        if (e.ExceptionObject is Exception ex)
        {
            _logger.Fatal(ex, "Необработанное исключение");
            MessageBox.Show(ex.Message + Environment.NewLine + Environment.NewLine + ex.StackTrace, BLE.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        else _logger.Fatal($"Необработанное исключение с неизвестным типом {e.ExceptionObject.GetType()}");
    }
}
