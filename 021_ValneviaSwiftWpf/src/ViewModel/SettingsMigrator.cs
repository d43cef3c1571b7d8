/*
 * Moves the settings file from the shared documents folder to the current user's documents folder;
 * both paths are built from the same folder and file names in Settings.Default.
 * IsNeedMigrateSettings is true while the new file is missing, and MigrateSettingsToNewDirectory
 * then copies the old file over if it exists.
 */
using NLog;
using System;
using System.IO;
using Valnevia.Swift.Wpf.Properties;

namespace Valnevia.Swift.Wpf.ViewModel
{
    internal static class SettingsMigrator
    {
        public static bool IsNeedMigrateSettings()
        {
            var settingsExist = File.Exists(GetNewSettingsPath());
            return !settingsExist;
        }

        public static void MigrateSettingsToNewDirectory()
        {
            // Acts only when the new directory is missing, so an existing directory without the
            // file is left as it is. Failures are logged, not thrown.
            var newPath = Path.GetDirectoryName(GetNewSettingsPath());
            if (!Directory.Exists(newPath))
            {
                try
                {
                    Directory.CreateDirectory(newPath);
                    if (File.Exists(GetOldSettingsPath()))
                    {
                        File.Copy(GetOldSettingsPath(), GetNewSettingsPath());
                    }
                }
                catch (Exception ex)
                {
                    LogManager.GetCurrentClassLogger().Error(ex, "Ошибка при перемещении настроек приложения");
                }
            }
        }

        public static string GetOldSettingsPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), 
                Settings.Default.SwiftFolder, Settings.Default.AddressSpaceStoreXML);
        }

        public static string GetNewSettingsPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), 
                Settings.Default.SwiftFolder, Settings.Default.AddressSpaceStoreXML);
        }
    }
}
