/*
 * Opens the operating system's file manager at a folder, or at a file with that file selected.
 * Each entry point first returns without doing anything when the static test switch is on or the
 * path does not exist. It then chooses a program and argument string: explorer.exe on Windows, or
 * on Linux a program picked by matching RuntimeInformation.OSDescription. The switch is a static
 * field, so once TurnOffForUnitTesting sets it, every later browse call in the process does
 * nothing.
 */
using Microsoft.Extensions.Logging;
using Valnevia.Swift.Utils.Extensions;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Valnevia.Swift.ViewModel.Utils
{
    public static class ShellHelper
    {
        private static bool _turnOffForUnitTesting = false;

        public static void BrowseToFile(string filePath, ILogger? logger = null)
        {
            if (_turnOffForUnitTesting)
                return;

            if (!File.Exists(filePath))
                return;

            string AppName = string.Empty;
            string Arguments = string.Empty;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                AppName = "explorer.exe";
                // /select makes Explorer open the containing folder with the file highlighted, and
                // the quotes keep paths with spaces as one argument.
                Arguments = $"/select, \"{filePath}\"";
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) && BrowseFileOrFolderOnLinux(filePath, out ShellFileBrowser shellBrowser))
            {
                AppName = shellBrowser.AppName;
                Arguments = shellBrowser.Arguments;
            }
            else
            {
                logger?.LogWarning("Не знаем как запустит шелл для отображения папки с выделенным файлом");
                return;
            }

            // The wait task is not awaited here; it is passed to FireAndForget together with the
            // optional logger.
            Process.Start(AppName, Arguments).WaitForExitAsync().FireAndForget(logger);
        }

        public static void BrowseToFolder(string path)
        {
            if (_turnOffForUnitTesting)
                return;

            if (!Directory.Exists(path))
                return;

            string AppName = "";
            string Arguments = "";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                AppName = "explorer.exe";
                Arguments = $"\"{path}\"";
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                if (BrowseFileOrFolderOnLinux(path, out ShellFileBrowser shellBrowser))
                {
                    AppName += shellBrowser.AppName;
                    Arguments = shellBrowser.Arguments;
                }
            }

            // On an unrecognised platform AppName stays empty and the method returns silently,
            // unlike BrowseToFile, which logs before returning.
            if (string.IsNullOrEmpty(AppName))
                return;

            Process.Start(AppName, Arguments);
        }

        /// <summary>
        /// Files are checked before folders, and a path that is neither does nothing. BrowseToFile
        /// is called without a logger here, so its warning is never logged on this path.
        /// </summary>
        public static void BrowseToFileOrFolder(string path)
        {
            if (File.Exists(path))
            {
                BrowseToFile(path);
                return;
            }

            if (Directory.Exists(path))
            {
                BrowseToFolder(path);
                return;
            }
        }

        private static bool BrowseFileOrFolderOnLinux(string path, out ShellFileBrowser shellBrowser)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                throw new PlatformNotSupportedException();

            // Backslashes directly before a quote are doubled and the quote itself is escaped.
            // Trailing backslashes are then doubled, so the closing quote added below is not
            // escaped: a path ending in dir\ ends up as ...dir\\ inside the quotes.
            var escapedPath = Regex.Replace(path, @"(\\*)""", @"$1$1\""");
            escapedPath = Regex.Replace(escapedPath, @"(\\+)$", @"$1$1");
            path = $"\"{escapedPath}\"";
            // The checks run in order and the first match wins. fly-fm receives the bare quoted
            // path, while nautilus and caja receive --select to highlight the target.
            if (RuntimeInformation.OSDescription.Contains("Astra Linux"))
            {
                shellBrowser = new("fly-fm", path);
                return true;
            }

            if (RuntimeInformation.OSDescription.Contains("Debian") || RuntimeInformation.OSDescription.Contains("Ubuntu"))
            {
                shellBrowser = new("nautilus", $"--select {path}");
                return true;
            }

            if (RuntimeInformation.OSDescription.Contains("RED OS"))
            {
                shellBrowser = new("caja", $"--select {path}");
                return true;
            }

            if (RuntimeInformation.OSDescription.StartsWith("ALT", StringComparison.OrdinalIgnoreCase))
            {
                shellBrowser = new("caja", $"--select {path}");
                return true;
            }

            // When nothing matches, the method returns false with a default struct, and the
            // callers read shellBrowser only when the result is true.
            shellBrowser = default;
            return false;
        }

        /// <summary>
        /// Для тестирования.
        /// Отключает открытии шелла.
        /// </summary>
        internal static void TurnOffForUnitTesting()
        {
            _turnOffForUnitTesting = true;
        }

        private record struct ShellFileBrowser(string AppName, string Arguments);
    }
}
