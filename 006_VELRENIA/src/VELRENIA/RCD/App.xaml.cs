/*
 * Application startup. It sets up logging and a global handler for unhandled exceptions, registers
 * encodings, initialises the dispatcher helper and user settings, and applies command-line
 * options. It then loads a device description XML and shows the main window modally. If the XML
 * cannot be loaded, the application shuts down without showing a window; settings are saved on
 * exit.
 */
using VELRENIA.RCD.Model;
using Valnevia.Swift.Utils.Helpers;
using NLog;
using NLog.Layouts;
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;

namespace VELRENIA.RCD
{
    public partial class App : Application
    {
        private const String SerialNumberArg = "sn";

        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly CultureInfo _russianCulture = new System.Globalization.CultureInfo("ru-RU");
        private readonly CultureInfo _englishCulture = new System.Globalization.CultureInfo("en-US");
        private const Char ArgValueSeparator = '=';

        protected override void OnStartup(StartupEventArgs e)
        {
            // Runs first so that the log directory variable is set before any message is written,
            // including the start entry below.
            ConfigureNLogDirectory();
            _logger.Fatal("старт");
            AppDomain.CurrentDomain.UnhandledException += (o, ex) =>
                                                          {
                                                              // Objects that are not Exceptions are only logged
                                                              // with their type, and no message box is shown for
                                                              // them.
                                                              var exception = ex.ExceptionObject as Exception;
                                                              if (exception != null)
                                                              {
                                                                  _logger.Fatal(exception, "Необработанное исключение");
                                                                  MessageBox.Show(
                                                                      exception.Message,
                                                                      VELRENIA.RCD.Properties.Resources.Error,
                                                                      MessageBoxButton.OK,
                                                                      MessageBoxImage.Error);
                                                              }
                                                              else
                                                                  _logger.Fatal($"Необработанное исключение с неизвестным типом {ex.ExceptionObject.GetType()}");
                                                          };

            // Для работы с кодировкой 1251 во всем приложении
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            Valnevia.DispatcherHelper.TryInitialize(new DipatcherHelper.Wpf.DispatcherHelperWpf());

            // The flag makes Upgrade run once, and it stays set because OnExit saves the settings.
            if (!VELRENIA.RCD.Properties.Settings.Default.Upgraded)
            {
                VELRENIA.RCD.Properties.Settings.Default.Upgrade();
                VELRENIA.RCD.Properties.Settings.Default.Upgraded = true;
            }

            base.OnStartup(e);
            // Culture options are applied here, before MainWindow is created, so the window is
            // built under the chosen culture.
            ParseCommandLine(e.Args);

            try
            {
                HopeToDeviceXml.Initialize(Path.Combine(PathHelper.PathToAppDirectory.Value, "Plugins", "DlmsCosemFiles", "HopeToDevice.xml"));
            } catch (Exception ex)
            {
	            _logger.Error (ex);
	            MessageBox.Show (ex.Message, VELRENIA.RCD.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                // The return skips creating the main window after shutdown has been requested.
                Application.Current.Shutdown ();
	            return;
            }

            var window = new MainWindow { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            // ShowDialog blocks OnStartup until the main window is closed.
            window.ShowDialog();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            RCD.Properties.Settings.Default.Save();
            base.OnExit(e);
        }

        private void ParseCommandLine(String[] args)
        {
            foreach (var line in args)
            {
                // Matching is by substring, so any argument containing sn is treated as a serial
                // number option, and a single argument can trigger several branches. When both
                // culture names appear, the one applied last wins, which is English if both are in
                // the same argument.
                if (line.Contains(SerialNumberArg))
                    ProcessSerialNumberArg(line);
                if (line.Contains(_russianCulture.Name))
                    SetRussianLanguage();
                if (line.Contains(_englishCulture.Name))
                    SetEnglishLanguage();
            }
        }

        private void ProcessSerialNumberArg(string arg)
        {
            var parts = arg.Split(ArgValueSeparator);
            // An argument without '=' is ignored. For "sn=00123" the value is parsed and stored as
            // "123", and a non-numeric value leaves DisplayAddress unchanged.
            if (parts.Length < 2)
                return;
            long address;
            if (Int64.TryParse(parts[1], out address))
                VELRENIA.RCD.Properties.Settings.Default.DisplayAddress = address.ToString();
            return;
        }

        private void SetRussianLanguage()
        {
            // Sets both the thread cultures and the CultureInfo current cultures, which govern
            // formatting and resource lookup.
            Thread.CurrentThread.CurrentUICulture = _russianCulture;
            Thread.CurrentThread.CurrentCulture = _russianCulture;

            CultureInfo.CurrentCulture =_russianCulture;
            CultureInfo.CurrentUICulture = _russianCulture;
        }

        private void SetEnglishLanguage()
        {
            Thread.CurrentThread.CurrentUICulture = _englishCulture;
            Thread.CurrentThread.CurrentCulture = _englishCulture;

            CultureInfo.CurrentCulture = _englishCulture;
            CultureInfo.CurrentUICulture = _englishCulture;
        }

        private static void ConfigureNLogDirectory()
        {
            // The product name, lowercase on platforms other than Windows, selects the log folder.
            // The folder is stored in the NLog variable log_directory, which layouts in the
            // configuration can reference.
            var productName = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "Valnevia.Swift.RCD" : "valnevia.swift.rcd";
            LogManager.Configuration.Variables["log_directory"] = (Layout) FilePathHelper.GetPathToLogDirectory(productName);
        }
    }
}
