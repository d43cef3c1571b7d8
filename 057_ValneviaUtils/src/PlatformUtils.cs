/*
 * Builds per-application folder and file paths that differ by operating system, and layers JSON
 * settings files onto a configuration builder. On Windows the paths sit under a fixed top-level
 * folder in shared system locations and keep their case; elsewhere they go under fixed Unix roots
 * with the sub-path lowercased. Every path method throws on an empty sub-folder list. The
 * temporary paths are also created on disk, and outside Windows they share one root stamped with
 * the time the type was initialized.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Valnevia.Utils
{
    public static class PlatformUtils
    {
        /// <summary>
        /// Adds, in order, appsettings.json and the environment file relative to the builder's base
        /// path, then the environment file in the config folder, then every appsettings*.json in
        /// that folder in the order Directory.GetFiles returns them. All sources are optional and
        /// reload on change, and later sources override the keys of earlier ones.
        /// </summary>
        public static void AddAppsettingsJsonFiles(this IConfigurationBuilder configuration, string environmentName, params string[] configSubFolders)
        {
            string folder = PlatformUtils.GetConfigFolderPath(configSubFolders);
            configuration.AddJsonFile("appsettings.json", true, true);
            configuration.AddJsonFile("appsettings." + environmentName + ".json", true, true);
            configuration.AddJsonFile(Path.Combine(folder, "appsettings." + environmentName + ".json"), true, true);
            // The folder entries added above are optional and tolerate a missing file, but
            // Directory.GetFiles would throw on a missing folder, so the method stops here.
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (string filePath in Directory.GetFiles(folder, "appsettings*.json"))
            {
                configuration.AddJsonFile(filePath, true, true);
            }
        }

        /// <summary>
        /// subFolders must not be empty. On Windows the path is
        /// CommonDocuments\VALNEVIA\Logs\&lt;subFolders&gt; with the original case. Elsewhere the
        /// sub-path is lowercased, e.g. ("Api","Web") gives /var/log/valnevia/api/web.
        /// </summary>
        public static string GetLogFolderPath(params string[] subFolders)
        {
            if (subFolders.Length == 0)
            {
                throw new ArgumentException("Список подпапок не может быть пустым", nameof(subFolders));
            }
            string str;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // CommonDocuments is the all-users Documents folder, so the logs are shared by
                // every account on the machine.
                str = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "VALNEVIA", "Logs", Path.Combine(subFolders));
            }
            else
            {
                str = Path.Combine("/var/log/valnevia", Path.Combine(subFolders).ToLower());
            }

            return str;
        }

        /// <summary>
        /// Same layout as logs without the Logs level. Outside Windows it is /etc/valnevia plus the
        /// lowercased sub-path.
        /// </summary>
        public static string GetConfigFolderPath(params string[] subFolders)
        {
            if (subFolders.Length == 0)
            {
                throw new ArgumentException("Список подпапок не может быть пустым", nameof(subFolders));
            }
            string configPath;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                configPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "VALNEVIA", Path.Combine(subFolders));
            }
            else
            {
                configPath = Path.Combine("/etc/valnevia", Path.Combine(subFolders).ToLower());
            }

            return configPath;
        }

        /// <summary>
        /// Outside Windows the file name is lowercased as well, to match the lowercased folders.
        /// For example ("App.json","Svc") gives /etc/valnevia/svc/app.json.
        /// </summary>
        public static string GetConfigPath(string configFileName, params string[] subFolders)
        {
            if (string.IsNullOrEmpty(configFileName))
            {
                throw new ArgumentException("Имя файла не может быть пустым", nameof(configFileName));
            }
            if (subFolders.Length == 0)
            {
                throw new ArgumentException("Список подпапок не может быть пустым", nameof(subFolders));
            }
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                configFileName = configFileName.ToLower();
            }

            return Path.Combine(GetConfigFolderPath(subFolders), configFileName);
        }

        /// <summary>
        /// Variable data goes under CommonApplicationData on Windows and /var/lib/valnevia
        /// elsewhere.
        /// </summary>
        public static string GetVariableAppDataPath(params string[] subFolders)
        {
            if (subFolders.Length == 0)
            {
                throw new ArgumentException("Список подпапок не может быть пустым", nameof(subFolders));
            }
            string empty;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                empty = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VALNEVIA", Path.Combine(subFolders));
            }
            else
            {
                empty = Path.Combine("/var/lib/valnevia", Path.Combine(subFolders).ToLower());
            }

            return empty;
        }

        /// <summary>
        /// Unlike the other path methods, this one creates the folder; CreateDirectory leaves an
        /// existing folder as it is. On Windows it sits under Path.GetTempPath().
        /// </summary>
        public static string GetTempPath(params string[] subFolders)
        {
            if (subFolders.Length == 0)
            {
                throw new ArgumentException("Список подпапок не может быть пустым", nameof(subFolders));
            }
            string tempPath;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                tempPath = Path.Combine(Path.GetTempPath(), "VALNEVIA", Path.Combine(subFolders));
            }
            else
            {
                // The stamp comes from the static _time with millisecond resolution, so every call
                // in one process shares one root. The whole path, stamp included, is lowercased.
                tempPath = Path.Combine($"/tmp/valnevia_{_time:yyyy_MM_dd_HH_mm_ss_fff}", Path.Combine(subFolders)).ToLower();
            }

            Directory.CreateDirectory(tempPath);
            return tempPath;
        }

        /// <summary>
        /// Ensures the folder exists through GetTempPath and returns a GUID-based .tmp name inside
        /// it; the file itself is not created.
        /// </summary>
        public static string GetTempFileName(params string[] subFolders)
        {
            if (subFolders.Length == 0)
            {
                throw new ArgumentException("Список подпапок не может быть пустым", nameof(subFolders));
            }
            return Path.Combine(GetTempPath(subFolders), $"{Guid.NewGuid()}.tmp".ToLower());
        }

        /// <summary>
        /// Set once when the type is initialized, and read only for the non-Windows temp root.
        /// </summary>
        private static DateTime _time = DateTime.Now;
    }
}
