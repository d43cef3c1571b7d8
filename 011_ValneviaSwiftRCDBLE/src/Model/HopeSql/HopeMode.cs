/*
 * Decides once, when the class is first used, whether the program runs in factory mode:
 * IsFactoryMode is true when a file named factory.xml sits in the executing assembly's directory.
 * Any exception during the check is logged as fatal and yields false.
 */
using System;
using System.IO;
using System.Reflection;
using NLog;

namespace Valnevia.Swift.RCD.BLE.Model.HopeSql
{
    /// <summary>
    /// Режим, когда поднимаемая программа не просто работает с конфигурацией,
    /// а взаимодействует с Надеждой
    /// </summary>
    public static class HopeMode
    {
        public static bool IsFactoryMode { get; } = IsHopeMode();

        private static bool IsHopeMode()
        {
            try
            {
                var executablePath = Assembly.GetExecutingAssembly().Location;
                var directory = Path.GetDirectoryName(executablePath);
                var filePath = Path.Combine(directory, "factory.xml");
                return File.Exists(filePath);
            }
            catch (Exception exception)
            {
                var logger = LogManager.GetCurrentClassLogger();
                logger.Fatal(exception);
                return false;
            }
        }
    }
}
