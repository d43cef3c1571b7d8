using System;
using System.IO;
using System.Reflection;
using NLog;

namespace VELRENIA.RCD.Model.IntergrationWithHope
{
    /// <summary>
    /// Integration with the Hope program is on when a factory.xml marker file sits beside the
    /// program (as 011's HopeMode decides factory mode).
    /// </summary>
    public class HopeIntegraionDetector
    {
        public bool IsIntergrationEnabled { get; } = Detect();

        private static bool Detect()
        {
            try
            {
                var directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return File.Exists(Path.Combine(directory, "factory.xml"));
            }
            catch (Exception exception)
            {
                LogManager.GetCurrentClassLogger().Fatal(exception);
                return false;
            }
        }
    }
}
